using Ms.Dtos;

namespace Ms.Service;

/// <summary>
///  文件上传保存服务
/// </summary>
public interface IFileUploadSaveService
{
    /// <summary>
    ///  保存文件 UploadType 上传类型
    /// </summary>
    /// <param name="fileUploadType"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    bool Save(string fileUploadType, FileUploadDto model);
}
