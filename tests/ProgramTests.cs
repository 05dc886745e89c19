/*
 * Runs the built program end to end against fake disk data and checks what it prints. Each test
 * writes disk instances into a fresh WMI_ROOT folder, runs the program in a pseudo-terminal and
 * answers its exit prompt with a key. Run is shared by every test: it asserts a zero exit code and
 * output ending at the prompt, then returns the text above the prompt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace SSDLifeChecker.Tests
{
    public class ProgramTests
    {
        const string Prompt = "\nНажмите любую клавишу для выхода...\n";

        // Runs the program in a terminal on the given disks (null: no namespace folder), presses a key at
        // the prompt and returns what it printed before the prompt
        static string Run(string disks)
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            if (disks != null)
            {
                // Without this folder the searcher throws "Invalid namespace", which the
                // failed-query test relies on by passing null.
                string folder = Directory.CreateDirectory(Path.Combine(root, "root/Microsoft/Windows/Storage")).FullName;
                File.WriteAllText(Path.Combine(folder, "MSFT_PhysicalDisk.txt"), disks);
            }

            // script -qec runs the program with a terminal as its console, so waiting for a key
            // works; the session transcript goes to /dev/null.
            var start = new ProcessStartInfo("script", $"-qec \"dotnet {AppContext.BaseDirectory}SSDLifeChecker.dll\" /dev/null")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.Environment["WMI_ROOT"] = root;
            start.Environment["TERM"] = "dumb";
            using Process process = Process.Start(start);
            var output = new StringBuilder();
            int c;
            // Reads one character at a time until the prompt appears, because the program now
            // blocks on a key and ReadToEnd would hang; the terminal's \r is dropped before
            // comparing.
            while (!output.ToString().Replace("\r", "").EndsWith(Prompt) && (c = process.StandardOutput.Read()) >= 0)
            {
                output.Append((char)c);
            }
            // The key ends the wait, and closing input lets the terminal session finish.
            process.StandardInput.Write('x');
            process.StandardInput.Close();
            output.Append(process.StandardOutput.ReadToEnd());
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            // The output ends at the prompt, but for the echo of the key (by the terminal, ReadKey or both)
            string text = output.ToString().Replace("\r", "").TrimEnd('x');
            Assert.EndsWith(Prompt, text);
            return text.Substring(0, text.Length - Prompt.Length);
        }

        [Fact]
        public void ReportsSsdsAndSkipsOtherDisks()
        {
            string line = new string('-', 50);
            // Disk C has MediaType 3 and is left out; A with 87 remaining shows wear of 13, and B,
            // lacking EstimatedLifeRemaining, gets the unavailable text.
            Assert.Equal($@"Описание: A
Тип носителя: SSD
Статус здоровья: Нормальное
Оставшийся ресурс SSD: 87%
Износ SSD: 13%
{line}
Описание: B
Тип носителя: SSD
Статус здоровья: Предупреждение
Информация о ресурсе SSD недоступна.
Возможные причины:
1. Ваш SSD не поддерживает эту функцию S.M.A.R.T.
2. Требуются права администратора
3. Драйверы хранилища не предоставляют эту информацию
{line}
", Run("FriendlyName=A;MediaType=4;HealthStatus=0;EstimatedLifeRemaining=87\nFriendlyName=B;MediaType=4;HealthStatus=1\n" +
                "FriendlyName=C;MediaType=3;HealthStatus=0;EstimatedLifeRemaining=50\n"));
        }

        [Fact]
        public void FailedQueryPrintsErrorAndAdministratorHint()
        {
            Assert.Equal("Ошибка при получении информации: Invalid namespace\n" +
                "Попробуйте запустить программу от имени администратора.\n", Run(null));
        }

        [Fact]
        public void HealthCodesGetTheirTexts()
        {
            // The last SSD has no HealthStatus and prints no health line
            string output = Run("MediaType=4;HealthStatus=0\nMediaType=4;HealthStatus=1\nMediaType=4;HealthStatus=2\n" +
                "MediaType=4;HealthStatus=5\nMediaType=4;HealthStatus=9\nMediaType=4\n");
            const string Health = "Статус здоровья: ";
            // Codes 0, 1, 2 and 5 each have their own text, while 9 gets the fallback text.
            Assert.Equal(new[] { "Нормальное", "Предупреждение", "Неисправен", "Неизвестно", "Неизвестный статус" },
                output.Split('\n').Where(line => line.StartsWith(Health)).Select(line => line.Substring(Health.Length)));
        }
    }
}
