/*
 * A base class that stores settings as JSON strings in Xamarin.Essentials Preferences under
 * caller-chosen keys. Derived classes call Get and Set. A missing or empty entry reads back as a
 * new T.
 */
using Xamarin.Essentials;
using Framework.Extensions;
using XamarinFramework.Services;

namespace XamarinFramework.Extensions
{
    public class SettingsExtensions
    {
        #region 通用方法

        protected T Get<T>(string key) where T : new()
        {
            var json = Preferences.Get(key, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                return new T();
            }
            return json.FromJson<T>();
        }

        protected void Set<T>(string key, T model) where T : new()
        {
            Preferences.Set(key, model.ToJson());
        }

        #endregion

        public void Remove(string key)
        {
            Preferences.Remove(key);
        }

        public void Clear(string key)
        {
            // Preferences.Clear treats its argument as the name of a shared store and removes
            // every entry in it, not one key.
            Preferences.Clear(key);
        }
    }
}
