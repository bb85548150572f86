/// <summary>
/// Loads a script's text either from a file on disk or from a Resources TextAsset, chosen by
/// isUseAsserts, with folderPath put before the requested name. A missing script logs a warning and
/// yields an empty string instead of throwing.
/// </summary>
public class ScriptStatus
{

    public string folderPath;
    public bool isUseAsserts;

    public ScriptStatus()
    {
    }

    public string ReadText(string filePath)
    {
        // ファイル存在CHECK
        if (!isUseAsserts)
        {
            // The disk path appends .txt, so folderPath "Scripts/" and name "intro" give
            // "Scripts/intro.txt".
            string key = folderPath + filePath + ".txt";
            if (!System.IO.File.Exists(key))
            {
                UnityEngine.Debug.LogWarning("missing script:" + key);
                return string.Empty;
            }
        }

        string text = string.Empty;
        if (!isUseAsserts)
        {
            text = System.IO.File.ReadAllText(folderPath + filePath + ".txt");
        }
        else
        {
            // Resources.Load takes the path without the file extension, so none is appended here.
            var asset = UnityEngine.Resources.Load(folderPath + filePath) as UnityEngine.TextAsset;
            if (asset == null)
            {
                UnityEngine.Debug.LogWarning("missing script:" + folderPath + filePath);
                return string.Empty;
            }
            text = asset.text;
        }

        return text;
    }
}
