/*
 * Captcha shapes: an id issued with the image, that id sent back with a numeric answer, and the
 * verdict.
 */
namespace APIServeric.api
{
    public class CaptchaResponse
    {
        public string CaptchaId { get; set; } = "";
        /// <summary>图片的 data: URI</summary>
        public string imageData { get; set; } = "";
    }

    public class ValidateRequest
    {
        public string CaptchaId { get; set; } = "";
        public int UserAnswer { get; set; }
    }

    public class ValidateResponse
    {
        /// <summary>
        /// Nullable, so a missing verdict differs from false.
        /// </summary>
        public bool? IsValid { get; set; }
    }
}
