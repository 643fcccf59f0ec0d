/*
 * Checks the verification-code helpers, which produce random code text, a drawn bitmap and a
 * Base64 JPEG data URL. It also checks the thumbnail helpers, which write a resized image file and
 * compute the target size that keeps the source ratio.
 */
using Ms.Common;
using SkiaSharp;
using Xunit;

namespace Ms.Tests;

public class ImageTests
{
    [Fact]
    public void VerifyCode_IsDrawnFromItsCodeSet()
    {
        // The default code is 5 characters drawn from digits and letters, leaving out I, O, l and
        // o.
        Assert.Matches("^[0-9A-HJ-NP-Za-km-np-z]{5}$", VerifyCodeHelper.GetVerifyCode());
        Assert.Equal("XXX", VerifyCodeHelper.GetVerifyCode(3, "X"));
        // Lengths 3 and 5 are accepted, while 2 and 8 fall outside the allowed range.
        Assert.Throws<ArgumentOutOfRangeException>(() => VerifyCodeHelper.GetVerifyCode(2));
        Assert.Throws<ArgumentOutOfRangeException>(() => VerifyCodeHelper.GetVerifyCode(8));

        using var image = VerifyCodeHelper.GetImage("AB12", 120, 40);
        Assert.Equal((120, 40), (image.Width, image.Height));
        // The text is drawn in GradientColor1, so its glyphs leave solid pixels of that color.
        var textPixels = image.Pixels.Count(p => p == VerifyCodeHelper.GradientColor1);
        Assert.True(textPixels > 30, $"{textPixels} text pixels");

        // Without a size the Base64 image is 100 by 32; the data-URL prefix is cut off with a
        // range before the JPEG bytes are decoded.
        var base64 = VerifyCodeHelper.GetImageForBase64("AB12");
        Assert.StartsWith("data:image/jpg;base64,", base64);
        using var jpeg = SKBitmap.Decode(Convert.FromBase64String(base64["data:image/jpg;base64,".Length..]));
        Assert.Equal((100, 32), (jpeg.Width, jpeg.Height));
    }

    [Fact]
    public void VerifyCode_BorderIsAnOutline()
    {
        using var image = VerifyCodeHelper.GetImage("AB12", 160, 48, border: true);
        // Gathers the top and bottom rows and the left and right columns, 160 × 2 + 48 × 2 = 416
        // pixels, and every one must be LineColor.
        var edges = Enumerable.Range(0, 160).SelectMany(x => new[] { image.GetPixel(x, 0), image.GetPixel(x, 47) })
            .Concat(Enumerable.Range(0, 48).SelectMany(y => new[] { image.GetPixel(0, y), image.GetPixel(159, y) }));
        Assert.All(edges, p => Assert.Equal(VerifyCodeHelper.LineColor, p));
        var textPixels = image.Pixels.Count(p => p == VerifyCodeHelper.GradientColor1);
        Assert.True(textPixels > 30, $"{textPixels} text pixels");
    }

    [Fact]
    public void Thumb_WritesAResizedImageFile()
    {
        // A fresh temporary folder per run, removed in finally even when an assertion fails.
        var folder = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var source = Path.Combine(folder, "source.png");
            using (var bitmap = new SKBitmap(200, 100))
            {
                bitmap.Erase(SKColors.Blue);
                File.WriteAllBytes(source, bitmap.ToBytes());
            }

            var thumb = Path.Combine(folder, "thumb.jpg");
            ThumbHelper.ThumbImg(source, thumb, 50, 50);
            // SKCodec reads the written file's header, which gives its encoded format and pixel
            // size.
            using var codec = SKCodec.Create(thumb);
            Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            // 200 × 100 fitted into a 50 × 50 box keeps the 2:1 ratio, giving 50 × 25.
            Assert.Equal(new SKSizeI(50, 25), codec.Info.Size);
            // A format that Skia cannot write throws rather than leaving an empty file.
            Assert.Throws<NotSupportedException>(() => ThumbHelper.ThumbImg(source, Path.Combine(folder, "thumb.bmp"), 50, 50));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Cases: 200 × 100 into 50 × 50 scales by 0.25 to 50 × 25; the tall 100 × 200 gives 25 × 50;
    /// 40 × 30 already fits and is not enlarged; a box width of 0 leaves width free, so height 50
    /// halves 200 × 100 to 100 × 50.
    /// </summary>
    [Theory]
    [InlineData(200, 100, 50, 50, 50, 25)]
    [InlineData(100, 200, 50, 50, 25, 50)]
    [InlineData(40, 30, 50, 50, 40, 30)]
    [InlineData(200, 100, 0, 50, 100, 50)]
    public void Thumb_ResizeKeepsTheRatio(int width, int height, int thumbWidth, int thumbHeight, int newWidth, int newHeight)
    {
        Assert.Equal(new SKSizeI(newWidth, newHeight), ThumbHelper.ResizeImage(width, height, thumbWidth, thumbHeight));
    }
}
