/*
 * Lists the machine's SSDs through the Windows storage WMI namespace and prints each one's name,
 * health and remaining life. Disks whose MediaType is 4 pass the filter, and
 * GetHealthStatusDescription turns the health code into text. If the WMI query fails, a
 * ManagementException is caught and an administrator hint is printed. Either way, the program then
 * waits for a key.
 */
using System;
using System.Management;

namespace SSDLifeChecker
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Пробуем получить информацию через сервис хранения Windows (новый способ)
                var searcher = new ManagementObjectSearcher(
                    @"root\Microsoft\Windows\Storage",
                    "SELECT * FROM MSFT_PhysicalDisk");

                // Enumerating the results runs the query, so a bad namespace or denied access
                // shows up here as a ManagementException.
                foreach (ManagementObject disk in searcher.Get())
                {
                    // The null check must come first, because unboxing a null to ushort would
                    // throw. Non-SSD disks print nothing, so a machine without SSDs shows only the
                    // exit prompt.
                    if (disk["MediaType"] != null && (ushort)disk["MediaType"] == 4) // 4 = SSD
                    {
                        Console.WriteLine($"Описание: {disk["FriendlyName"]}");
                        Console.WriteLine("Тип носителя: SSD");
                        
                        // Получаем статус здоровья
                        if (disk["HealthStatus"] != null)
                        {
                            // For example, a code of 1 prints the warning text and a code of 3
                            // prints the fallback text.
                            Console.WriteLine($"Статус здоровья: {GetHealthStatusDescription((ushort)disk["HealthStatus"])}");
                        }
                        
                        // Получаем информацию о ресурсе SSD
                        if (disk["EstimatedLifeRemaining"] != null)
                        {
                            ushort remaining = (ushort)disk["EstimatedLifeRemaining"];
                            Console.WriteLine($"Оставшийся ресурс SSD: {remaining}%");
                            // The variable holds the remaining lifetime. For example, 87
                            // prints 13% wear. The subtraction is done in int, so values above 100
                            // give a negative result instead of wrapping.
                            Console.WriteLine($"Износ SSD: {100 - remaining}%");
                        }
                        else
                        {
                            // Reached when WMI returns the property as null for this disk.
                            Console.WriteLine("Информация о ресурсе SSD недоступна.");
                            Console.WriteLine("Возможные причины:");
                            Console.WriteLine("1. Ваш SSD не поддерживает эту функцию S.M.A.R.T.");
                            Console.WriteLine("2. Требуются права администратора");
                            Console.WriteLine("3. Драйверы хранилища не предоставляют эту информацию");
                        }
                        
                        // The separator follows each SSD, so several drives stay visually apart.
                        Console.WriteLine(new string('-', 50));
                    }
                }
            }
            catch (ManagementException ex)
            {
                Console.WriteLine($"Ошибка при получении информации: {ex.Message}");
                Console.WriteLine("Попробуйте запустить программу от имени администратора.");
            }
            
            Console.WriteLine("\nНажмите любую клавишу для выхода...");
            // This runs after both success and a caught ManagementException, which keeps the
            // console window open.
            Console.ReadKey();
        }
        
        /// <summary>
        /// Codes 0 to 2 and 5 get fixed texts, and every other code falls to the default text.
        /// </summary>
        static string GetHealthStatusDescription(ushort status)
        {
            switch (status)
            {
                case 0: return "Нормальное";
                case 1: return "Предупреждение";
                case 2: return "Неисправен";
                case 5: return "Неизвестно";
                default: return "Неизвестный статус";
            }
        }
    }
}
