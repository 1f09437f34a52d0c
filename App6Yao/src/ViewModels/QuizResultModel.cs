/*
 * Prepares a quiz result for display: the constructor keeps the given result and fills two text
 * fields on each question before adding it to QuestionResults.
 */
using AppEntity;
using System.Collections.ObjectModel;

namespace App6Yao.ViewModels
{


    public class QuizResultModel : BaseViewModel
    {
        public QuizResultDto quizResult { get; } = new();
        public ObservableCollection<QuestionResultDto> QuestionResults { get; } = new();

        // 定义构造函数，传入数据
        public QuizResultModel(QuizResultDto _result)
        {
            quizResult = _result;
            foreach (var item in _result.QuestionResults)
            {
                // 合并选项内容与键
                item.CorrectOptionsTxT = string.Join(", ", item.MyQuestion.Options
                    .Where(opt => opt.IsCorrect)
                    .Select(opt => $"{opt.OptionKey}: {opt.Content}"));

                // Both texts follow the question's option order: with options A, B and C and a
                // selection of C then A, this reads A first, then C.
                item.SelectedOptionsTxT = string.Join(", ", item.MyQuestion.Options
                    .Where(opt => item.SelectedOptions.Contains(opt.OptionKey))
                    .Select(opt => $"{opt.OptionKey}: {opt.Content}"));

                QuestionResults.Add(item);

            }
        }

    }
}
