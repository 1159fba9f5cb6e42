/*
 * Markup extension that loads a BitmapImage from an application pack URI made of the product
 * prefix followed by the given suffix.
 */
using RPCDownloader;
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace RPCDownloader
{
public class ProductImageExtension : MarkupExtension
{
    public string Suffix { get; set; }

    public ProductImageExtension(string suffix)
    {
        Suffix = suffix;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // A null prefix becomes empty, so the suffix alone names the resource path.
        string baseProdname = ProductInfo.Prefix??"";
        return new BitmapImage(new Uri("pack://application:,,,/" + baseProdname + this.Suffix, UriKind.RelativeOrAbsolute));
    }
}
}
