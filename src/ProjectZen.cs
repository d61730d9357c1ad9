using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

/// Windows front desk for Project Zen: checks the pieces the client needs and hands off to
/// Java, pointed at whichever server server.txt names.
internal static class ProjectZen
{
    [STAThread]
    private static void Main()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        try
        {
            if (!File.Exists(Path.Combine(dir, "client.jar")))
            {
                Fail("client.jar is missing - keep Project Zen.exe in its folder with the rest of the client.");
                return;
            }
            // This resolves to dir\jre\bin\javaw.exe.
            string java = Path.Combine(Path.Combine(dir, "jre"), Path.Combine("bin", "javaw.exe"));
            if (!File.Exists(java))
            {
                java = "javaw.exe"; // no bundled copy, fall back to the javaw found on the PATH
            }
            var start = new ProcessStartInfo(java);
            start.Arguments = "-Xmx512m -Dfile.encoding=UTF-8 -Dsun.java2d.noddraw=true -Dzen.server=\"" + Server(dir)
                + "\" -cp \"client.jar;clientlibs.jar;jna.jar\" launch";
            // The classpath entries are relative, so the working directory must be the launcher's
            // folder for them to resolve, whatever folder a shortcut starts from.
            start.WorkingDirectory = dir;
            start.UseShellExecute = false; // javaw carries no console; nothing to see from here
            start.CreateNoWindow = true;
            Process.Start(start);
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // Process.Start raises Win32Exception when the executable can't be found or run,
            // including when no javaw is on the PATH.
            Fail("Java couldn't be started. The jre folder that came with Project Zen is missing - re-extract the client.");
        }
        catch (Exception ex)
        {
            Fail("Project Zen couldn't start: " + ex.Message);
        }
    }

    // First real line of server.txt; with none on file the local machine is used.
    private static string Server(string dir)
    {
        string file = Path.Combine(dir, "server.txt");
        if (File.Exists(file))
        {
            foreach (string line in File.ReadAllLines(file))
            {
                string s = line.Trim();
                // Lines are trimmed first, so blank lines and indented lines starting with # are
                // skipped as well.
                if (s.Length > 0 && !s.StartsWith("#"))
                {
                    // Quotes are stripped because the value is wrapped in quotes on the Java
                    // command line, and a stray quote there would split or break the arguments.
                    return s.Replace("\"", "");
                }
            }
        }
        return "127.0.0.1";
    }

    private static void Fail(string message)
    {
        MessageBox.Show(message, "Project Zen", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
