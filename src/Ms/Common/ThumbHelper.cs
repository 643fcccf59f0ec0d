/*
 * Writes a resized copy of an image file. The source is decoded, ResizeImage computes a size that
 * fits inside the requested box while keeping the aspect ratio, and the bitmap is resampled with
 * high filter quality. The result is then encoded to the target path in a format picked from the
 * target's extension.
 */
using SkiaSharp;

namespace Ms.Common
{
    /// <summary>
    /// 图片缩略图工具
    /// </summary>
    public static class ThumbHelper
    {
        /// <summary>
        /// 生成缩略图
        /// </summary>
        /// <param name="fileName">原地址</param>
        /// <param name="newFileName">目标地址</param>
        /// <param name="thumbWidth">宽</param>
        /// <param name="thumbHeight">高</param>
        public static void ThumbImg(string fileName, string newFileName, int thumbWidth, int thumbHeight)
        {
            try
            {
                var image = SKBitmap.Decode(fileName);
                var resize = ResizeImage(image.Width, image.Height, thumbWidth, thumbHeight);
                using (var newImage = image.Resize(resize, SKFilterQuality.High))
                {
                    try
                    {
                        using (var stream = new SKFileWStream(newFileName))
                        {
                            var extension = Path.GetExtension(newFileName);
                            // Encode returns false when it cannot produce the format, which
                            // becomes a NotSupportedException carrying the extension; the quality
                            // value 100 matters only for lossy formats such as JPEG.
                            if (!newImage.Encode(stream, GetImageFormat(extension), 100))
                            {
                                throw new NotSupportedException(extension);
                            }
                        }
                    }
                    finally
                    {
                        // The source bitmap has no using block, so it is released here once the
                        // resized copy is written or encoding fails.
                        image.Dispose();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取图片格式
        /// </summary>
        /// <param name="ext">以eg:".img"的格式传入</param>
        private static SKEncodedImageFormat GetImageFormat(string? ext)
        {
            if (ext == null)
            {
                ext = "png";
            }
            ext = ext.ToLowerInvariant();
            // Matching is by substring on the lower-cased extension, so ".JPG" and ".jpeg" both
            // give Jpeg; an empty extension from a file name without one, or any unmatched one,
            // falls through to Png.
            if (ext.Contains("jpeg")) { return SKEncodedImageFormat.Jpeg; }
            if (ext.Contains("jpg")) { return SKEncodedImageFormat.Jpeg; }
            if (ext.Contains("jpe")) { return SKEncodedImageFormat.Jpeg; }
            if (ext.Contains("icon")) { return SKEncodedImageFormat.Ico; }
            if (ext.Contains("bmp")) { return SKEncodedImageFormat.Bmp; }
            return SKEncodedImageFormat.Png;
        }
        /// <summary>
        /// 计算缩略图大小
        /// </summary>
        public static SKSizeI ResizeImage(int width, int height, int thumbWidth, int thumbHeight)
        {
            // A non-positive bound means that side is not limited and takes the source's own size.
            if (thumbWidth <= 0)
            {
                thumbWidth = width;
            }
            if (thumbHeight <= 0)
            {
                thumbHeight = height;
            }
            // 最大尺寸
            decimal MAX_WIDTH = thumbWidth;
            decimal MAX_HEIGHT = thumbHeight;
            // 缩略比
            decimal Scale = MAX_WIDTH / MAX_HEIGHT;
            int newWidth;
            int newHeight;
            decimal currentwidth = width;
            decimal currentheight = height;
            // 宽高判断
            if (currentwidth > MAX_WIDTH || currentheight > MAX_HEIGHT)
            {
                // 原图比率
                decimal oldratio;
                // Compares aspect ratios to find the limiting side, e.g. 4000x3000 into 200x200:
                // Scale is 1, 4000/3000 exceeds it, oldratio is 20 and the result is 200x150;
                // 3000x4000 takes the else branch and gives 150x200. Decimal division by zero
                // throws, so a zero source height reaching this comparison fails.
                if (currentwidth / currentheight > Scale)
                {
                    oldratio = currentwidth / MAX_WIDTH;
                    // Convert.ToInt32 on a decimal rounds to the nearest integer, with ties going
                    // to the even one.
                    newWidth = Convert.ToInt32(currentwidth / oldratio);
                    newHeight = Convert.ToInt32(currentheight / oldratio);
                }
                else
                {
                    oldratio = currentheight / MAX_HEIGHT;
                    newWidth = Convert.ToInt32(currentwidth / oldratio);
                    newHeight = Convert.ToInt32(currentheight / oldratio);
                }
            }
            else
            {
                newWidth = width;
                newHeight = height;
            }
            return new SKSizeI(newWidth, newHeight);
        }
    }
}
