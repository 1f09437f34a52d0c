/*
 * Runs a timed quiz over the questions of one QuizSessionDto, showing one question at a time.
 * Answers live on each QuestionDto's UserAnswer. The page binds to the bool arrays SelectedOption
 * or MultiSelected. Each Previous or Next move first writes those arrays back into UserAnswer and
 * then changes CurrentQuestionIndex, whose setter rebuilds the arrays for the new question. A
 * 45-minute countdown started in the constructor ticks once a second on the main thread and
 * submits at zero, and moving past the last question also submits. Submission sends every
 * question's answer to the business service once and opens the result page with the reply.
 */
using AppEntity;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using App6Yao.ViewModels;
using System.Windows;
using Microsoft.Maui.ApplicationModel.Communication;
using Shell = Microsoft.Maui.Controls.Shell;
using System.ComponentModel.Design.Serialization;


namespace App6Yao.ViewModels
{
    public class QuizViewModel : BaseViewModel
    {
        /// <summary>
        /// Answers are written onto the questions of this session, so the session carries the state
        /// that CollectAllAnswers reads at submit time.
        /// </summary>
        public readonly QuizSessionDto _session;
        private int _currentQuestionIndex;
        private TimeSpan _timeRemaining;
        /// <summary>
        /// Set once when submission starts and never cleared in this class, so it ends the
        /// countdown loop and lets each instance submit at most once.
        /// </summary>
        private bool _isSubmitting;
        /// <summary>
        /// Taken at the end of the constructor, so the submitted TotalTimeTaken is wall-clock time
        /// from here to the submit, independent of the countdown value.
        /// </summary>
        private DateTime _startTime;
        private DateTime _endTime;


        /// <summary>
        /// Shows a 1-based position: index 2 of 10 gives "题目: 3/10". The total comes from
        /// _session.TotalQuestions, not from the list's Count.
        /// </summary>
        public string DisplayQuestionText => $"题目: {CurrentQuestionIndex + 1}/{TotalQuestions}";

        public QuestionDto CurrentQuestion => _session.CurrentQuestion[_currentQuestionIndex];

        public QuizViewModel(QuizSessionDto session)
        {
            _session = session;
            // The field is set and then the property is assigned the same 0, because only the
            // property setter runs UpdateQuestionType. That method sets the question-type flags
            // and allocates the answer array for the first question.
            _currentQuestionIndex = 0;
            _timeRemaining = TimeSpan.FromMinutes(45);

            // 初始化时设置状态
            CurrentQuestionIndex = 0;
            _isSubmitting = false; // 确保初始值为false
            // 启动倒计时
            MainThread.InvokeOnMainThreadAsync(async () =>
            {
                // The condition is checked after each one-second wait, so a submit started from a
                // button stops the ticking within a second, and the tick that reaches zero submits
                // through the TimeRemaining setter. The returned task is not awaited, so the
                // constructor returns right away.
                while (TimeRemaining.TotalSeconds > 0 && !_isSubmitting)
                {
                    await Task.Delay(1000);
                    // Each tick goes through the property so the timer text, TimeWarningColor and
                    // the zero check all update; for example, 00:00:01 minus one second gives zero
                    // and submits.
                    TimeRemaining = TimeRemaining.Subtract(TimeSpan.FromSeconds(1));
                }
            });

            PreviousCommand = new Command(GoToPreviousQuestion);
            NextCommand = new Command(GoToNextQuestion);
            SubmitQuizCommand = new Command(SubmitQuiz);
            _startTime = DateTime.Now;
        }

        public int CurrentQuestionIndex
        {
            get => _currentQuestionIndex;
            set
            {
                _currentQuestionIndex = value;
                OnPropertyChanged(nameof(CurrentQuestionIndex));
                OnPropertyChanged(nameof(CurrentQuestion));
                OnPropertyChanged(nameof(HasPrevious));
                OnPropertyChanged(nameof(IsLastQuestion));
                OnPropertyChanged(nameof(NextButtonText));
                OnPropertyChanged(nameof(DisplayQuestionText));
                UpdateQuestionType();
            }
        }
        public int TotalQuestions => _session.TotalQuestions;
        public TimeSpan TimeRemaining
        {
            get => _timeRemaining;
            set
            {
                _timeRemaining = value;
                OnPropertyChanged(nameof(TimeRemaining));
                OnPropertyChanged(nameof(TimeWarningColor));

                // This fires on every set that leaves the time at or below zero. SubmitQuiz's
                // _isSubmitting check blocks every call after the first.
                if (_timeRemaining.TotalSeconds <= 0)
                {
                    SubmitQuiz();  // 倒计时结束自动提交
                }
            }
        }
        public bool AreAllQuestionsAnswered()
        {
            // Reads only time and position, never UserAnswer: it is true when the countdown is at
            // or below zero, or when the index is the last one counted by TotalQuestions.
            return TimeRemaining.TotalSeconds <= 0 || (CurrentQuestionIndex + 1) == TotalQuestions;
        }
        /// <summary>
        /// Red below five minutes: 04:59 is red and 05:00 is black. The TimeRemaining setter raises
        /// its change.
        /// </summary>
        public Color TimeWarningColor => TimeRemaining.TotalMinutes < 5 ? Colors.Red : Colors.Black;


        // 计算属性：是否有上一题
        public bool HasPrevious => _currentQuestionIndex > 0;


        // 是否是最后一题
        public bool IsLastQuestion => _currentQuestionIndex == _session.CurrentQuestion.Count - 1;

        // 下一题按钮文本
        public string NextButtonText => IsLastQuestion ? "查看结果" : "下一题";


        // 添加题目类型判断属性
        public bool IsSingleChoice { get; private set; }

        /// <summary>
        /// Set only by UpdateQuestionType, from QuestionType 1 or 2. At most one flag is true, and
        /// both are false for any other type, in which case saving leaves UserAnswer as it was.
        /// </summary>
        public bool IsMultiChoice { get; private set; }

        public ICommand RadioButtonSelectedCommand => new Command<string>((optionKey) =>
        {
        });
        // 分页命令
        public ICommand PreviousCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand SubmitQuizCommand { get; }
        private async void SubmitQuiz()
        {
            // _isSubmitting is set before the backend call, so a second call made while that
            // call is awaiting returns here.
            if (_isSubmitting) return;
            _isSubmitting = true;

            // The selection on screen for the current question is written into UserAnswer first;
            // otherwise the last question's choice would be missing from CollectAllAnswers.
            SaveCurrentAnswer(); // 保存最后题目答案

            _endTime = DateTime.Now;
            var timeTaken = _endTime - _startTime;
            // 时间戳显示Debug
            Debug.WriteLine($"开始时间: {_startTime:yyyy-MM-dd HH:mm:ss.fff}");
            Debug.WriteLine($"结束时间: {_endTime:yyyy-MM-dd HH:mm:ss.fff}");
            Debug.WriteLine($"时间差值: {timeTaken.TotalSeconds:F3}秒");
            var submission = new QuizSubmissionDto
            {                
                SessionId = _session.SessionId,
                Answers = CollectAllAnswers(),
                TotalTimeTaken = timeTaken
            };

            var result = await App.businessService.SubmitQuiz(submission);

            // 使用 ShellNavigationQueryParameters
            var queryParams = new ShellNavigationQueryParameters
            {
                { "result", result }
            };
            await Shell.Current.GoToAsync(nameof(Views.QuizResultPage), queryParams);
        }

        private void GoToPreviousQuestion()
        {
            if (HasPrevious)
            {
                // Saving must come before the index change, because the setter runs
                // UpdateQuestionType, which replaces the arrays with ones built from the new
                // question, and the current selection would be lost.
                SaveCurrentAnswer();
                CurrentQuestionIndex--;
                RestoreAnswer();
            }
        }

        private void GoToNextQuestion()
        {
            if (!IsLastQuestion)
            {
                SaveCurrentAnswer();
                CurrentQuestionIndex++;
                RestoreAnswer();
                OnPropertyChanged(nameof(CanProceed));
            }
            else
            {
                SubmitQuiz();
            }
        }

        private void SaveCurrentAnswer()
        {
            var question = CurrentQuestion;
            if (IsSingleChoice)
            {
                // The first true element wins: [false, true, false] over keys A, B, C stores "B",
                // and no selection stores null.
                int selectedIndex = Array.IndexOf(SelectedOption, true);
                question.UserAnswer = selectedIndex >= 0 ? question.Options[selectedIndex].OptionKey : null;
            }
            else if (IsMultiChoice)
            {
                // Element i of MultiSelected pairs with option i, so the array length must match
                // Options. [true, false, true] over A, B, C stores "A,C", and no selection stores
                // an empty string.
                var selectedKeys = CurrentQuestion.Options
                    .Where((_, i) => MultiSelected[i])
                    .Select(o => o.OptionKey)
                    .ToList();
                question.UserAnswer = string.Join(",", selectedKeys);
            }
        }

        private void RestoreAnswer()
        {
            var question = CurrentQuestion;
            // The single-choice array is reallocated for every question type, and the page is
            // told, so its options write into the array that is saved.
            SelectedOption = new bool[question.Options.Count];

            if (IsSingleChoice)
            {
                if (!string.IsNullOrEmpty(question.UserAnswer))
                {
                    for (int i = 0; i < question.Options.Count; i++)
                    {
                        SelectedOption[i] = question.Options[i].OptionKey == question.UserAnswer;
                    }
                }
                OnPropertyChanged(nameof(SelectedOption));
            }
            else if (IsMultiChoice)
            {
                MultiSelected = new bool[question.Options.Count];
                if (!string.IsNullOrEmpty(question.UserAnswer))
                {
                    var selectedKeys = question.UserAnswer.Split(',');
                    for (int i = 0; i < question.Options.Count; i++)
                    {
                        MultiSelected[i] = selectedKeys.Contains(question.Options[i].OptionKey);
                    }
                }
                OnPropertyChanged(nameof(MultiSelected));
            }
        }

        // 在题目切换时更新UI类型
        private void UpdateQuestionType()
        {
            IsSingleChoice = CurrentQuestion.QuestionType == 1;
            IsMultiChoice = CurrentQuestion.QuestionType == 2;

            OnPropertyChanged(nameof(IsSingleChoice));
            OnPropertyChanged(nameof(IsMultiChoice));

            // 重置选项绑定
            if (IsMultiChoice)
            {
                // The array is rebuilt from UserAnswer as soon as the index changes, so saved
                // choices show even when the index is set outside the navigation methods, as in
                // the constructor.
                MultiSelected = new bool[CurrentQuestion.Options.Count];
                if (!string.IsNullOrEmpty(CurrentQuestion.UserAnswer))
                {
                    var selectedKeys = CurrentQuestion.UserAnswer.Split(',');
                    for (int i = 0; i < CurrentQuestion.Options.Count; i++)
                    {
                        MultiSelected[i] = selectedKeys.Contains(CurrentQuestion.Options[i].OptionKey);
                    }
                }
                OnPropertyChanged(nameof(MultiSelected));
            }
            else if (IsSingleChoice)
            {
                SelectedOption = new bool[CurrentQuestion.Options.Count];
                if (!string.IsNullOrEmpty(CurrentQuestion.UserAnswer))
                {
                    var selectedKeys = CurrentQuestion.UserAnswer.Split(',');
                    for (int i = 0; i < CurrentQuestion.Options.Count; i++)
                    {
                        SelectedOption[i] = selectedKeys.Contains(CurrentQuestion.Options[i].OptionKey);
                    }
                }
                OnPropertyChanged(nameof(SelectedOption));
            }
        }

        /// <summary>
        /// Covers every question in the session list, visited or not. A null UserAnswer gives an
        /// empty list, while an empty string (a multi-choice question with nothing ticked) gives a
        /// list holding one empty string. TimeSpent is always 0.
        /// </summary>
        private List<QuestionAnswerDto> CollectAllAnswers()
        {
            // 收集所有题目的最终答案
            return _session.CurrentQuestion.Select(q => new QuestionAnswerDto
            {
                QuestionId = q.Id,
                SelectedOptions = q.UserAnswer?.Split(',').ToList() ?? new List<string>(),
                TimeSpent = 0
            }).ToList();
        }


        public bool CanProceed
        {
            get
            {
                // Returns false while neither array has been allocated. Otherwise it is true when
                // the current type's array has any ticked element, and false for any other
                // question type.
                if (SelectedOption == null && MultiSelected == null)
                    return false;

                if (IsSingleChoice)
                {
                    return SelectedOption.Any(x => x);
                }
                else if (IsMultiChoice)
                {
                    return MultiSelected.Any(x => x);
                }

                return false;
            }
        }

        // 公开的绑定属性
        public bool[] SelectedOption
        {
            get => _selectedOption;
            set => _selectedOption = value;
        }

        public bool[] MultiSelected
        {
            get => _multiSelected;
            set => _multiSelected = value;
        }

        // 存储当前答案的内部字段
        private bool[] _selectedOption;
        private bool[] _multiSelected;
    }
}
