namespace Ms.Config
{
    /// <summary>
    /// 验证码配置
    /// </summary>
    public class VerifyCodeConfig
    {
        /// <summary>
        /// 请求路劲
        /// </summary>
        public string RequestPath { get; set; } = "/verifycode";

        /// <summary>
        /// 背景颜色
        /// <para>Color.White.ToArgb()</para>
        /// </summary>
        public int BgColor { get; set; } = 0xFFFFFF;

        /// <summary>
        /// 是否显示边框
        /// </summary>
        public bool Border { get; set; } = false;

        /// <summary>
        /// 线条的颜色
        /// <para>Color.Silver.ToArgb()</para>
        /// </summary>
        public int LineColor { get; set; } = 0x00C0C0C0;

        /// <summary>
        /// 渐变颜色1
        /// <para>Color.Green.ToArgb()</para>
        /// </summary>
        public int GradientColor1 { get; set; } = 0x008000;

        /// <summary>
        /// 渐变颜色2
        /// <para>Color.DarkRed.ToArgb()</para>
        /// </summary>
        public int GradientColor2 { get; set; } = 0x008B0000;

        /// <summary>
        /// 验证码字体
        /// </summary>
        public string FamilyName { get; set; } = "Arial";

        /// <summary>
        /// 宽
        /// </summary>
        public int Width { get; set; } = 100;

        /// <summary>
        /// 高
        /// </summary>
        public int Height { get; set; } = 32;

        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize { get; set; } = 16;

        /// <summary>
        /// 验证码长度
        /// </summary>
        public int CodeLength { get; set; } = 5;

        /// <summary>
        /// Cache/Session里保存验证码的Key
        /// </summary>
        public string CodeKey { get; set; } = "VerifyCode";

        /// <summary>
        /// 用缓存的话验证码失效的时间（分钟）
        /// </summary>
        public int SlidingExpiration { get; set; } = 3;

        /// <summary>
        /// 待选的验证码库,如果为空则使用默认的验证码库
        /// </summary>
        public string BaseCodes { get; set; }

        /// <summary>
        /// 是否编码返回
        /// </summary>
        public bool Base64 { get; set; }
    }
}
