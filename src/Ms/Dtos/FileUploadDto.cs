namespace Ms.Dtos;

/// <summary>
/// 上传的文件，由保存服务的实现决定其内容
/// </summary>
public class FileUploadDto
{
}
