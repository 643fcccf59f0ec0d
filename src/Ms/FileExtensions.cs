/*
 * Measures file sizes and splits names out of path strings. For a file path the size is that
 * file's length. For a directory it is the sum of every file beneath it, found by recursion. A
 * path that is neither gives 0. Sizes are converted by powers of 1024 and rounded to the requested
 * number of digits.
 */
namespace Ms;
using System;
using System.IO;

public class FileExtensions
{
    /// <summary>
    /// 获取文件大小
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <param name="unit">文件长度单位</param>
    /// <param name="digits">保留小数点精度</param>
    /// <returns></returns>
    public static double GetFileSize(string filePath, FileSizeUnit unit = FileSizeUnit.B, int digits = 2)
    {
        // For example, 1536 bytes in KB gives 1536/1024 = 1.5.
        long sumSize = FileSum(filePath);
        switch (unit)
        {
            case FileSizeUnit.B:
                // Bytes are returned unrounded, as a whole number.
                return sumSize;
            case FileSizeUnit.KB:
                return Math.Round(sumSize / 1024.0, digits);
            case FileSizeUnit.MB:
                return Math.Round(sumSize / 1024.0 / 1024.0, digits);
            case FileSizeUnit.GB:
                return Math.Round(sumSize / 1024.0 / 1024.0 / 1024.0, digits);
            case FileSizeUnit.TB:
                return Math.Round(sumSize / 1024.0 / 1024.0 / 1024.0 / 1024.0, digits);
        }

        // Any enum value not handled above falls back to the byte count.
        return sumSize;
    }

    /// <summary>
    /// 随归统计大小
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    private static long FileSum(string filePath)
    {
        // 判断给定的路径是否为文件
        if (File.Exists(filePath))
        {
            // 获得文件的大小
            return new FileInfo(filePath).Length;
        }

        // 定义一个初始变量保存文件大小
        long sumSize = 0;
        //判断文件夹是否存在
        if (Directory.Exists(filePath))
        {
            // Adds the top-level files of the directory first, then recurses into each
            // subdirectory.
            DirectoryInfo directoryInfo = new DirectoryInfo(filePath);
            // 读取文件夹
            foreach (FileInfo info in directoryInfo.GetFiles())
            {
                // 统计文件大小
                sumSize += info.Length;
            }

            // 遍历所有文件夹
            foreach (DirectoryInfo info in directoryInfo.GetDirectories())
            {
                // 递归获得文件夹大小
                sumSize += FileSum(info.FullName);
            }
        }

        // 返回统计的所有文件大小
        return sumSize;
    }

    /// <summary>
    /// 获取文件扩展名
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <returns>文件扩展名</returns>
    public static string GetFileExtension(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }

        // The check lastDot > 0 makes a name that starts with its only dot, such as ".gitignore",
        // return an empty string. The extension returned includes the dot, as in ".txt".
        int lastDot = fileName.LastIndexOf('.');
        return lastDot > 0 ? fileName.Substring(lastDot) : string.Empty;
    }

    /// <summary>
    /// 获取文件名
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <returns>文件名</returns>
    public static string GetFileName(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            return null;
        }

        // Only '/' is a separator, so a path with backslashes comes back whole, and a trailing '/'
        // yields an empty string.
        var arr = fileName.Split('/');
        return arr[^1];
    }
}
