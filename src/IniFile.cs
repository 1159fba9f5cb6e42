/*
 * Wraps the Win32 private-profile API to read, write and delete keys in one INI file whose path is
 * fixed at construction. The constructor picks the file: RPCSettings.ini in a common application
 * data folder named after the executable's folder, Path.INI beside the executable for any other
 * name, or, with no argument, a fixed shared file. Each method falls back to the assembly name
 * when the section is null.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using RPCDownloader;

namespace RPCDownloader
{
class IniFile
{
	string Path;
	string EXE = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;

	[DllImport("kernel32")]
	static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

	[DllImport("kernel32")]
	static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

	public IniFile(string IniPath)
	{
        string executablePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
        string executableDir = executablePath.Substring(0, executablePath.LastIndexOf(@"\") + 1);
        string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        if (IniPath == "RPCSettings.ini")
        {
            // Example: an executable at C:\Apps\Tool\x.exe gives the directory C:\Apps\Tool and
            // the folder name Tool, so the file is RPCSettings.ini inside a Tool folder under
            // common application data.
            string trimmedExecutablePath = System.Reflection.Assembly.GetExecutingAssembly().Location.TrimEnd('\\');
            string trimmedExecutableDir = trimmedExecutablePath.Substring(0, trimmedExecutablePath.LastIndexOf('\\') + 1).TrimEnd('\\');
            string executableFolderName = trimmedExecutableDir.Substring(trimmedExecutableDir.LastIndexOf('\\') + 1);
            Path = AppDataPath + @"\" + executableFolderName + @"\" + IniPath;
        }
        else
        {
            // The name passed in is not used here; every other name maps to Path.INI in the
            // executable's folder.
            Path = System.IO.Path.Combine(executableDir, "Path.INI");
        }            
	}

    public IniFile()
	{
        string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        Path = AppDataPath + @"\briveDor360\IBCOMMON\brivedor.ini";
	}

    public string Read(string Key, string Section )
	{
		// The buffer holds 256 characters including the terminator, so longer values come back cut
		// to 255.
		StringBuilder RetVal = new StringBuilder(256);
		GetPrivateProfileString(Section ?? EXE, Key, "", RetVal, 256, Path);
		return RetVal.ToString();
	}

	public void Write(string Key, string Value, string Section)
	{
		WritePrivateProfileString(Section ?? EXE, Key, Value, Path);
	}

    public void DeleteKey(string Key, string Section)
    {
        // The API treats a null value as a request to remove the key, and a null key as a request
        // to remove the whole section.
        Write(Key, null, Section ?? EXE);
    }

    public void DeleteSection(string Section)
    {
        Write(null, null, Section ?? EXE);
    }

    public bool KeyExists(string Key, string Section)
    {
        // A key that exists with an empty value reads as absent.
        return Read(Key, Section).Length > 0;
    }
}
}
