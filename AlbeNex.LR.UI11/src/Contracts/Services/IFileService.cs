namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>Reads, writes and deletes JSON files in a folder.</summary>
public interface IFileService
{
    T? Read<T>(string folderPath, string fileName);

    void Save<T>(string folderPath, string fileName, T content);

    void Delete(string folderPath, string fileName);
}
