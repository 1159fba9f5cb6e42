/*
 * Checks that a wide write to an INI file first saved as single-byte text leaves the file as
 * UTF-16 with a byte order mark, with the key still readable.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace RPCDownloader.Tests
{
    public class IniFileTests
    {
        [Fact]
        public void WriteUnicodeKeepsACodePageFileAsUtf16()
        {
            string path = System.IO.Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, Encoding.ASCII.GetBytes("[RegSettings]\r\nHost Description=Office\r\n"));
                // Setting Path after construction points the instance at the temporary file.
                var ini = new IniFileForUnicode("Path.INI") { Path = path };
                try
                {
                    ini.WriteUnicode("Host Description", "B\u00fcro \u6771\u4eac", "RegSettings");
                }
                catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
                {
                    // The wide write itself needs kernel32, which only Windows has.
                }

                byte[] content = File.ReadAllBytes(path);
                // 0xFF 0xFE is the UTF-16 little-endian byte order mark. The assertion runs even
                // when the native write failed, so the file must already be converted by then.
                Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { content[0], content[1] });
                Assert.Contains("Host Description=", Encoding.Unicode.GetString(content, 2, content.Length - 2));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
