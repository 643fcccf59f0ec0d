using System.Collections.Generic;

namespace Ms.Config
{
    /// <summary>
    /// 文件下载配置
    /// </summary>
    public class FileDownloadConfig
    {
        /// <summary>
        /// 保存文件临时根目录
        /// </summary>
        public string SaveRoot { get; set; }

        /// <summary>
        /// 请求路径
        /// </summary>
        public string RequestPath { get; set; }

        /// <summary>
        /// 文件不存在时是否返回默认的图片
        /// </summary>
        public bool AllowNotFound { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 默认返回的图片
        /// </summary>
        public string NotFoundImg { get; set; }

        /// <summary>
        /// Mappings has no comment; the shown code never reads it, so its key and value meaning is
        /// set by whoever consumes this config.
        /// </summary>
        public Dictionary<string, string> Mappings { set; get; }
    }
}
