namespace Ms.Config
{
    /// <summary>
    /// Holds upload settings. PathFormat and MaxSize have defaults; the suffix list, the roots and
    /// the thumbnail sizes start empty or zero.
    /// </summary>
    public class FileUploadConfig
    {
        /// <summary>
        /// 文件上传类型
        /// </summary>
        public string FileUploadType { get; set; }

        /// <summary>
        /// 表单里文件的名称
        /// </summary>
        public string FileName { get; set; } = "file";

        /// <summary>
        /// 根物理路径
        /// </summary>
        public string SaveRoot { get; set; }

        /// <summary>
        /// 请求路径
        /// </summary>
        public string RequestPath { get; set; }

        /// <summary>
        /// 文件保存的物理路径格式
        /// </summary>
        public string PathFormat { get; set; } = "upload/{yyyy}{mm}{dd}/{time}{rand:6}";

        /// <summary>
        /// 允许上传的文件最大大小（单位：B）
        /// </summary>
        public int MaxSize { get; set; } = 1024 * 1024 * 50;

        /// <summary>
        /// 允许上传的文件后缀
        /// </summary>
        public string[] AllowSuffixs { get; set; }

        /// <summary>
        /// 上传成功后返回的图片URL前缀
        /// </summary>
        public string FileUrlPrefix { get; set; }

        /// <summary>
        /// 是否生成缩略图
        /// </summary>
        public bool ThumbImg { get; set; }

        /// <summary>
        /// 缩略图宽度
        /// </summary>
        public int ThumbWidth { get; set; }

        /// <summary>
        /// 缩略图高度
        /// </summary>
        public int ThumbHeight { get; set; }

        /// <summary>
        /// 文件下载配置
        /// </summary>
        public FileDownloadConfig DownloadConfig { get; set; }
    }
}
