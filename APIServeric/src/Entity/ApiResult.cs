/*
 * Plain data shapes for a quiz exchange. A session is started with a question count, and its
 * questions carry their options. The client returns each question's chosen option keys and time,
 * and the result pairs each question with the choices and a correctness flag, plus a total of
 * correct answers. Only properties are declared, so nothing here checks that counts, ids or keys
 * agree across the types.
 */
namespace Entity.ApiResult
{
    public class QuizSessionEntity
    {
        public string SessionId { get; set; } = "";
        public DateTime StartTime { get; set; }
        public int TotalQuestions { get; set; }
        /// <summary>
        /// Nullable, so a session with no score yet is told apart from a score of zero.
        /// </summary>
        public int? Score { get; set; }
    }

    public class OptionDto
    {
        public string OptionKey { get; set; } = "";
        public string? Content { get; set; }
        public bool IsCorrect { get; set; }
    }

    public class QuestionDto
    {
        public int Id { get; set; }
        public string? CategoryName { get; set; }
        public string? Content { get; set; }
        public int QuestionType { get; set; }
        public List<OptionDto> Options { get; set; } = new();
        public string? UserAnswer { get; set; }
    }

    public class QuizSessionDto
    {
        public string SessionId { get; set; } = "";
        public int TotalQuestions { get; set; }
        /// <summary>
        /// Holds a list of questions, not a single one.
        /// </summary>
        public List<QuestionDto> CurrentQuestion { get; set; } = new();
    }

    public class QuestionAnswerDto
    {
        public int QuestionId { get; set; }
        /// <summary>
        /// A list, so more than one option key can be returned for one question.
        /// </summary>
        public List<string> SelectedOptions { get; set; } = new();
        /// <summary>秒</summary>
        public int TimeSpent { get; set; }
    }

    public class QuizSubmissionDto
    {
        public string SessionId { get; set; } = "";
        public List<QuestionAnswerDto> Answers { get; set; } = new();
        public TimeSpan TotalTimeTaken { get; set; }
    }

    public class QuestionResultDto
    {
        public QuestionDto MyQuestion { get; set; } = new();
        public List<string> SelectedOptions { get; set; } = new();
        public bool IsCorrect { get; set; }
        public string? CorrectOptionsTxT { get; set; }
        public string? SelectedOptionsTxT { get; set; }
    }

    public class QuizResultDto
    {
        public string SessionId { get; set; } = "";
        public int CorrectCount { get; set; }
        public int TotalQuestions { get; set; }
        public List<QuestionResultDto> QuestionResults { get; set; } = new();
    }
}
