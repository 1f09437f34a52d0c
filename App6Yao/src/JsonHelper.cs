/*
 * Saves an AppInfoEntity as indented JSON in the app's private data folder, reads it back, and
 * reports the device's UI language. Writing and reading both resolve the file through
 * GetDataFilePath, so the same file name always points at the same file.
 */
using APIServeric.api;
using System.IO;

namespace App6Yao
{
    public class JsonHelper
    {
        public static string GetDataFilePath(string fileName)
        {
            return System.IO.Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, fileName);
        }

        // 将 AppInfoEntity 对象转换为 JSON 字符串，并写入文件
        public static void WriteJsonToFile(AppInfoEntity person, string fileName)
        {
            // 指定序列化选项
            var options = new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true // 格式化输出JSON，添加缩进和换行符
            };

            string jsonString = System.Text.Json.JsonSerializer.Serialize(person, options);
            // Overwrites any earlier file with the same name.
            System.IO.File.WriteAllText(GetDataFilePath(fileName), jsonString);
        }

        // 从文件中读取 JSON 字符串，并将其转换为 AppInfoEntity 对象
        public static AppInfoEntity ReadJsonFromFile(string fileName)
        {
            // On first launch there is no file yet, so this returns null and callers must handle
            // that. Malformed JSON still throws from Deserialize.
            if (!System.IO.File.Exists(GetDataFilePath(fileName)))
            {
                return null;
            }
            string jsonString = System.IO.File.ReadAllText(GetDataFilePath(fileName));
            var person = System.Text.Json.JsonSerializer.Deserialize<AppInfoEntity>(jsonString);
            return person;
        }

        public static string GetDeviceLanguage()
        {
            try
            {
                //获取系统语言

                var culture = System.Globalization.CultureInfo.CurrentUICulture;
                // Builds the culture from the Android configuration's locale string, so this
                // method only works on Android.
                var language = new System.Globalization.CultureInfo(Android.App.Application.Context.Resources.Configuration.Locale.ToString());

                return language.Name;
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                // Any failure, such as an unknown culture name or an Android call that fails,
                // falls back to zh-CN.
                return "zh-CN";
            }
            catch (Exception)
            {
                return "zh-CN";
            }
        }

    }
}
