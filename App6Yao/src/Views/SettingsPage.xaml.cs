/*
 * A settings page with a notification switch and a language picker backed by a fixed list of
 * cultures. The constructor sets a SettingsModel as binding context, then starts Init, which asks
 * for notification permission, sets the switch from the answer, fills the picker and preselects a
 * language. Picking a language saves its culture name under "languageCode", and the
 * _settingDefault flag keeps that preselection from being saved back.
 */
using App6Yao.ViewModels;
using System.Collections.ObjectModel;
using System.Globalization;

namespace App6Yao.Views;

public partial class SettingsPage : ContentPage
{
	public SettingsPage()
	{
		InitializeComponent();
       BindingContext= new SettingsModel();
        // Init is async void and not awaited, so the constructor returns before the permission
        // prompt finishes, and the picker stays empty until then.
        Init();
    }

    async void Init()
    {
        var status = await Permissions.RequestAsync<Permissions.PostNotifications>();
        if (status == PermissionStatus.Granted)
        {
            switchN.IsToggled = true;
        }
        else
        {
            switchN.IsToggled = false;
        }

        // Name is the culture name compared with the saved preference or the current culture, and
        // Description is the text the picker shows through the binding below.
        Items = new ObservableCollection<LanguageItem>()
        {
        new LanguageItem { Name = "zh-CN", Description = "简体中文" },
        new LanguageItem { Name = "zh-TW", Description = "繁體中文" },
        new LanguageItem { Name = "en-US", Description = "English" },
        new LanguageItem { Name = "es-ES", Description = "Español" },
        new LanguageItem { Name = "fr-FR", Description = "Français" },
        new LanguageItem { Name = "de-DE", Description = "Deutsch" },
        new LanguageItem { Name = "it-IT", Description = "Italiano" },
        new LanguageItem { Name = "pt-PT", Description = "Português" },
        new LanguageItem { Name = "ru-RU", Description = "Русский" },
        new LanguageItem { Name = "ja-JP", Description = "日本語" },
        new LanguageItem { Name = "ko-KR", Description = "한국어" },
        new LanguageItem { Name = "ar-SA", Description = "العربية" },
        new LanguageItem { Name = "hi-IN", Description = "हिन्दी" },
        new LanguageItem { Name = "pl-PL", Description = "Polski" },
        new LanguageItem { Name = "nl-NL", Description = "Nederlands" },
        new LanguageItem { Name = "sv-SE", Description = "Svenska" },
        new LanguageItem { Name = "tr-TR", Description = "Türkçe" },
        new LanguageItem { Name = "cs-CZ", Description = "Čeština" },
        new LanguageItem { Name = "da-DK", Description = "Dansk" },
        new LanguageItem { Name = "fi-FI", Description = "Suomi" },
        new LanguageItem { Name = "el-GR", Description = "Ελληνικά" },
        new LanguageItem { Name = "hu-HU", Description = "Magyar" },
        new LanguageItem { Name = "ro-RO", Description = "Română" },
        new LanguageItem { Name = "sk-SK", Description = "Slovenčina" },
        new LanguageItem { Name = "th-TH", Description = "ภาษาไทย" },
        new LanguageItem { Name = "vi-VN", Description = "Tiếng Việt" }
    };

        PickerLanguage.ItemsSource = Items;
        PickerLanguage.ItemDisplayBinding = new Binding("Description");

        // Set default selected item based on current culture

        SetDefaultLanguage(Items);


    }

    public ObservableCollection<LanguageItem> Items { get; set; }
    

    /// <summary>
    /// Turning the switch on asks for permission, and asks a second time if the first answer is not
    /// Granted. Only a second refusal turns the switch back off. Turning it off does nothing.
    /// </summary>
    private async void Switch_Toggled(object sender, ToggledEventArgs e)
    {
        if (e.Value)
        {
            var status = await Permissions.RequestAsync<Permissions.PostNotifications>();
            if (status != PermissionStatus.Granted)
            {
                if (await Permissions.RequestAsync<Permissions.PostNotifications>() != PermissionStatus.Granted)
                    switchN.IsToggled = false;
                return;
            }
        }
    }

    /// <summary>
    /// True only while SetDefaultLanguage assigns SelectedItem, so the change handler knows to skip
    /// saving.
    /// </summary>
    private bool _settingDefault;

    private void PickerLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (!_settingDefault && PickerLanguage.SelectedItem is LanguageItem selectedItem)
        {
            // Only the culture name, such as "fr-FR", is stored. This handler does not change the
            // running culture.
            Preferences.Default.Set("languageCode", selectedItem.Name);

        }
    }

    private void SetDefaultLanguage(ObservableCollection<LanguageItem> items)
    {
        // The saved language comes first, then the current culture.
        string currentCulture = Preferences.Default.Get("languageCode", CultureInfo.CurrentCulture.Name);
        // Matching is exact. With no saved value and a current culture of "en-GB", nothing in the
        // list matches, so the first item, "zh-CN", is chosen.
        var defaultItem = items.FirstOrDefault(item => item.Name == currentCulture);

        // Setting SelectedItem raises SelectedIndexChanged; opening the page saves nothing.
        _settingDefault = true;
        if (defaultItem != null)
        {
            PickerLanguage.SelectedItem = defaultItem;
        }
        else
        {
            // If the list were empty, this would set SelectedItem to null.
            PickerLanguage.SelectedItem = items.FirstOrDefault(); // Fallback default selection
        }
        _settingDefault = false;
    }

    public class LanguageItem
    {
        public string Name { get; set; } = "en";
        public string Description { get; set; } = "英文";
    }
}
