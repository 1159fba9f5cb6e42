/*
 * INI wrapper with a large read buffer and wide-character read and write methods alongside the
 * ANSI ones. The constructor maps HostDesc.ini into a common application data folder picked by
 * which product folder name appears in the executable's directory; any other name means Path.INI
 * beside the executable. Write, Read, DeleteKey, DeleteSection and KeyExists use the ANSI API,
 * while WriteUnicode and ReadUnicodeData use the wide API, which keeps characters the system code
 * page cannot hold once WriteUnicode has saved the file as UTF-16.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using RPCDownloader;

namespace RPCDownloader
{
public class IniFileForUnicode
{
    /// <summary>
    /// Public, so callers can read or redirect the target file after construction.
    /// </summary>
    public string Path;
    string EXE = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

    [DllImport("kernel32", CharSet = CharSet.Unicode)]
    private static extern long WritePrivateProfileStringW(string Section, string Key, string Value, string FilePath);
    
    [DllImport("kernel32")]
    static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

    [DllImport("kernel32")]
    static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);
    
    [DllImport("kernel32", CharSet = CharSet.Unicode)]
    private static extern int GetPrivateProfileStringW(string section,string key,string def,StringBuilder retVal,int size, string filePath);

    public IniFileForUnicode(string IniPath)
    {
        string executablePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
        string executableDir = executablePath.Substring(0, executablePath.LastIndexOf(@"\") + 1);
        string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        if (IniPath == "HostDesc.ini")
        {
            string ProductType;

            // Host is tested before ViewerOnly and FullSuite is the fallback; the order decides
            // the result when one folder name contains another, and the match is case-sensitive.
            if (executableDir.Contains(SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host)))
            {
                ProductType = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.Host);
            }
            else if (executableDir.Contains(SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly)))
            {
                ProductType = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.ViewerOnly);
            }
            else
            {
                ProductType = SetupProductTypeMapping.GetInstance.GetFolderFileName(SetupTypeEnum.FullSuite);
            }
            Path = System.IO.Path.Combine(AppDataPath, ProductType, "HostDesc.ini");
        }
        else
        {
            Path = System.IO.Path.Combine(executableDir, "Path.INI");
        }
    }

    public string Read(string Key, string Section )
	{
		// A 4,000,000-character buffer lets long values come back whole, at the cost of a large
		// allocation on every read.
		StringBuilder RetVal = new StringBuilder(4000000);
        GetPrivateProfileString(Section ?? EXE, Key, "", RetVal, 4000000, Path);
		return RetVal.ToString();
	}

	public void Write(string Key, string Value, string Section)
	{
        WritePrivateProfileString(Section ?? EXE, Key, Value, Path);
	}

    public void WriteUnicode(string Key, string Value, string Section)
    {
        // The wide API writes UTF-16 only into a file that already starts with the UTF-16 byte
        // order mark, so a new file or one saved in the code page is first rewritten that way.
        byte[] content = File.Exists(Path) ? File.ReadAllBytes(Path) : new byte[0];
        if (content.Length < 2 || content[0] != 0xFF || content[1] != 0xFE)
            File.WriteAllText(Path, Encoding.Default.GetString(content), Encoding.Unicode);
        WritePrivateProfileStringW(Section ?? EXE, Key, Value, Path);
    }

    public void DeleteKey(string Key, string Section)
    {
        Write(Key, null, Section ?? EXE);
    }

    public void DeleteSection(string Section)
    {
        Write(null, null, Section ?? EXE);
    }

    public bool KeyExists(string Key, string Section)
    {
        return Read(Key, Section).Length > 0;
    }

    public string ReadUnicodeData(string Key, string Section)
    {
        StringBuilder RetVal = new StringBuilder(4000000);
        // The wide call converts nothing through the code page, so values written with
        // WriteUnicode return with their characters intact.
        GetPrivateProfileStringW(Section ?? EXE, Key, "", RetVal, 4000000, Path);
        return RetVal.ToString();
    }
}
}
