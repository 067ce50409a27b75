/*
 * The program's own settings, kept in SystemParameters.ini beside the executable (section System):
 * the language, the controller's network address and port for the TCP link, and the dB range of
 * the spectrum display. They are read once, when the class is first used; SaveSystemParameter
 * writes back the ones the settings page changes. The TCP link goes to 127.0.0.1 until an address
 * is saved.
 */
using System;
using System.IO;

namespace BlankApp.Common
{
    public static class NLogConfig
    {
        private static readonly string SystemParameterPath = AppDomain.CurrentDomain.BaseDirectory + "SystemParameters.ini";
        private static readonly string UserConfigPath = AppDomain.CurrentDomain.BaseDirectory + "UserConfig.ini";

        /// <summary>
        /// 0 Chinese, 1 English.
        /// </summary>
        public static int Lang { get; set; }
        public static string ControlerIP { get; set; }
        public static int ControlerPort { get; set; }
        /// <summary>
        /// Spectrum levels at or above this fill the chart.
        /// </summary>
        public static int UpperLimitdB { get; set; }
        /// <summary>
        /// Spectrum levels at or below this draw nothing.
        /// </summary>
        public static int LowerLimitingdB { get; set; }

        static NLogConfig()
        {
            IniFile ini = new IniFile(SystemParameterPath);
            Lang = ini.GetInt("System", "Lang", 0);
            ControlerIP = ini.GetString("System", "ControlerIP", "127.0.0.1");
            ControlerPort = ini.GetInt("System", "ControlerPort", 5000);
            UpperLimitdB = ini.GetInt("System", "UpperLimitdB", 0);
            LowerLimitingdB = ini.GetInt("System", "LowerLimitingdB", -100);
        }

        public static void SaveSystemParameter()
        {
            IniFile ini = new IniFile(SystemParameterPath);
            ini.WriteString("System", "Lang", Lang.ToString());
            ini.WriteString("System", "ControlerIP", ControlerIP);
            ini.WriteString("System", "ControlerPort", ControlerPort.ToString());
        }

        /// <summary>
        /// Makes sure UserConfig.ini exists, writing its [Load] defaults (names off, UserMode01 to
        /// UserMode16) the first time, so that there is a file to edit the mode names in.
        /// </summary>
        public static void ReadUserConfig()
        {
            if (File.Exists(UserConfigPath)) return;
            IniFile ini = new IniFile(UserConfigPath);
            ini.WriteString("Load", "LoadModeNameEnable", "0");
            for (int i = 0; i < 16; i++)
            {
                ini.WriteString("Load", $"ModeName{i + 1}", "UserMode" + (i + 1).ToString("D2"));
            }
        }
    }
}
