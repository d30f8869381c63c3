/*
 * Stores and loads objects as JSON text files addressed by a folder and a file name.
 */
using Newtonsoft.Json;
using AlbeNex.LR.UI11.Contracts.Services;
using System.IO;
using System.Text;

namespace AlbeNex.LR.UI11.Services;

public class FileService : IFileService
{
    public T? Read<T>(string folderPath, string fileName)
    {
        var path = Path.Combine(folderPath, fileName);
        if (File.Exists(path))
        {
            var json = File.ReadAllText(path);
            // A missing file yields default(T), such as null for reference types, and a file
            // holding only the JSON literal null gives the same result.
            return JsonConvert.DeserializeObject<T>(json);
        }

        return default;
    }

    public void Save<T>(string folderPath, string fileName, T content)
    {
        // Creates the folder on demand, and an existing file of the same name is overwritten.
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        var fileContent = JsonConvert.SerializeObject(content);
        File.WriteAllText(Path.Combine(folderPath, fileName), fileContent, Encoding.UTF8);
    }

    public void Delete(string folderPath, string fileName)
    {
        // Deleting a file that does not exist does nothing.
        if (File.Exists(Path.Combine(folderPath, fileName)))
        {
            File.Delete(Path.Combine(folderPath, fileName));
        }
    }
}
