/*
 * Generates random captcha codes and draws them with SkiaSharp onto a bitmap, returned as is or as
 * a base64 JPEG data URI. GetVerifyCode picks characters with a cryptographic random generator.
 * GetImage fills the background, draws 25 random lines, centres the code text, scatters 100
 * random-colored pixels and can add a border, all from the static color and font settings.
 * GetImageForBase64 encodes that bitmap and disposes it.
 */
using System.Security.Cryptography;
using SkiaSharp;

namespace Ms;

public static class VerifyCodeHelper
{
    public static SKColor BgColor { get; set; } = SKColors.White;

    public static SKColor LineColor { get; set; } = SKColors.Silver;

    public static SKColor GradientColor1 { get; set; } = SKColors.Green;

    public static SKColor GradientColor2 { get; set; } = SKColors.DarkRed;

    public static string FamilyName { get; set; } = "Arial";

    public static string GetVerifyCode(int len = 5, string? baseCodes = null)
    {
        // Length must be 3 to 7 inclusive; any other value throws before any work is done.
        if (len < 3 || len > 7) throw new ArgumentOutOfRangeException(nameof(len), "只能在3到7之间");
        var result = new char[len];
        // A null or empty baseCodes falls back to the built-in set; the same character may be
        // drawn more than once.
        string code = string.IsNullOrEmpty(baseCodes) ? _codes : baseCodes;
        var codesLen = code.Length;
        for (var i = 0; i < len; i++)
        {
            //从字符数组中随机拿出len个字符
            var index = RandomNumberGenerator.GetInt32(codesLen);
            // GetInt32(codesLen) returns 0 to codesLen - 1, so every index is valid; with the
            // 57-character default set each position has 57 equally likely choices.
            result[i] = code[index];
        }

        return string.Join("", result);
    }

    /// <summary>
    ///     SkiaSharp绘制指定的验证码，并返回Base64 (默认图片高度32pt,宽度100pt)
    /// </summary>
    /// <param name="code">验证码</param>
    public static string GetImageForBase64(string code, int width = 100, int height = 32, int fontSize = 16,
        bool border = false)
    {
        // The default font size here is 16, not GetImage's 24; the bitmap is disposed when this
        // method returns, after its encoded bytes have been copied out.
        using var bitmap = GetImage(code, width, height, fontSize, border);
        using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 100);
        // The prefix makes the string usable directly as an image data URI.
        return "data:image/jpg;base64," + Convert.ToBase64String(data.ToArray());
    }

    /// <summary>
    ///     SkiaSharp绘制指定的验证码，并返回SKBitmap (默认图片高度32pt,宽度100pt)
    /// </summary>
    /// <param name="code">验证码</param>
    public static SKBitmap GetImage(string code, int width = 100, int height = 32, int fontSize = 24,
        bool border = false)
    {
        // The caller owns the returned bitmap and must dispose it. The canvas and paints are
        // disposed here.
        var image = new SKBitmap(width, height);

        // The canvas draws into image, and disposing the canvas leaves the bitmap intact for the
        // caller.
        using (var canvas = new SKCanvas(image))
        {
            canvas.Clear(BgColor);

            //创建随机生成器
            var rand = new Random();
            //画噪线 25条噪线
            using var linePaint = new SKPaint { Color = LineColor };
            for (var i = 0; i < 25; i++)
            {
                var x1 = rand.Next(image.Width);
                var x2 = rand.Next(image.Width);
                var y1 = rand.Next(image.Height);
                var y2 = rand.Next(image.Height);
                canvas.DrawLine(x1, y1, x2, y2, linePaint);
            }

            //绘制验证码
            var familyName = string.IsNullOrEmpty(FamilyName) ? "Arial" : FamilyName;
            using var typeface = SKTypeface.FromFamilyName(familyName, SKFontStyleWeight.Bold,
                SKFontStyleWidth.UltraExpanded,
                SKFontStyleSlant.Italic);
            using var font = new SKFont { Size = fontSize, Typeface = typeface };
            using var paint = new SKPaint(font);
            paint.Color = GradientColor1;
            var bounds = new SKRect();
            paint.MeasureText(code, ref bounds);
            // x centres the measured width; bounds.Top is negative above the baseline, so
            // subtracting it moves the baseline down until the glyph box is centred. With height
            // 32, bounds height 18 and top -17, y = 7 + 17 = 24.
            canvas.DrawText(code, (image.Width - bounds.Width) / 2, (image.Height - bounds.Height) / 2 - bounds.Top,
                paint);

            //画噪点
            for (var i = 0; i < 100; i++)
            {
                var x = rand.Next(image.Width);
                var y = rand.Next(image.Height);
                // A random int read as ARGB gives a random color, alpha included; SetPixel writes
                // straight into the bitmap after the text is drawn.
                var noise = new SKColor((uint)rand.Next());
                image.SetPixel(x, y, noise);
            }

            //画边框
            if (border)
            {
                using var borderPaint = new SKPaint { Color = LineColor, Style = SKPaintStyle.Stroke };
                // Width - 1 and Height - 1 keep the stroked rectangle on the bitmap's last column
                // and row rather than outside them.
                canvas.DrawRect(0, 0, image.Width - 1, image.Height - 1, borderPaint);
            }
            return image;
        }
    }

    /// <summary>
    /// The default set leaves out I, O, i, l and o.
    /// </summary>
    private static string _codes = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghjkmnpqrstuvwxyz";
}
