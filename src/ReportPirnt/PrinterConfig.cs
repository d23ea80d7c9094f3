/*
 * Holds printer names and a file save folder as a shared instance that is loaded on first use. The
 * first read of Instance deserializes the JSON file in the application directory; when that file
 * is missing, it builds defaults that print to the built-in PDF printer and save to D:\. The
 * setter replaces the instance without writing any file.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace RalbeDex._0.ReportPirnt
{
    public class PrinterConfig
    {
        public const string ConfigName = "PrinterConfig.json";
        private static PrinterConfig instance;

        public static PrinterConfig Instance
        {
            get
            {
                // Loaded once; later changes to the file are not reread unless Instance is set
                // back to null.
                if (instance == null)
                {
                    string configFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigName);
                    if (File.Exists(configFilePath))
                    {
                        var json = File.ReadAllText(configFilePath);
                        // A file that contains only the JSON null leaves instance null, so the
                        // next read loads it again.
                        instance = JsonConvert.DeserializeObject<PrinterConfig>(json);
                    }
                    else
                    {
                        instance = new PrinterConfig
                        {
                            HorsePrinterName = "Microsoft Print to PDF",
                            COAPrinterName = "Microsoft Print to PDF",
                            SheepPrinterName = "Microsoft Print to PDF",
                            CKDPrinterName = "Microsoft Print to PDF",
                            FileSavePath = "D:\\",
                        };
                    }

                }
                return instance;
            }
            set => instance = value;
        }


        public string COAPrinterName { get; set; }
        public string HorsePrinterName { get; set; }
        public string SheepPrinterName { get; set; }
        public string CKDPrinterName { get; set; }
        public string FileSavePath { get; set; }
    }
}
