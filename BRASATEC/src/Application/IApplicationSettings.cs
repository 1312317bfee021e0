/*
 * Contract for application settings: current culture and update-check option, load and save that
 * return a success flag, and lookup of one setting by name.
 */
using System.Globalization;

namespace BRASATEC.Application
{
    public interface IApplicationSettings
    {
        CultureInfo CurrentCulture { get; set; }
        bool Load();
        bool Save();
        object GetSetting(string strSettingName);
        WebUpdateCheckOptions UpdateCheckOption { get; set; }
    }
}
