/*
 * XAML markup extension that looks up a localized string by key and fills its first placeholder
 * with the product name.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace RPCDownloader
{
    public class ProdnameExtension : MarkupExtension
    {
        public string Key { get; }

        public ProdnameExtension(string key)
        {
            Key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing key yields the key wrapped in exclamation marks, so the gap shows on
            // screen.
            return string.Format(RPCDownloader.Properties.strings.ResourceManager.GetString(Key) ?? ("!!" + Key + "!!"), ProductInfo.Name);
        }
    }
}
