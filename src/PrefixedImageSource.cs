/*
 * Attached property that, set on an Image in XAML, points the image's Source at a dynamic resource
 * whose key is the product image prefix followed by the given key. Setting DynamicKey runs the
 * change callback, which builds the full key and calls SetResourceReference, so the image follows
 * later changes to that resource. Failures are written to the error log and never thrown back into
 * the XAML loader.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace RPCDownloader
{
public static class PrefixedImageSource
{
    // DependencyProperty for dynamic resource key
    public static readonly DependencyProperty DynamicKeyProperty =
        DependencyProperty.RegisterAttached(
            name: "DynamicKey",
            propertyType: typeof(string),
            ownerType: typeof(PrefixedImageSource),
            defaultMetadata: new PropertyMetadata(null, OnDynamicKeyChanged));

    public static string GetDynamicKey(DependencyObject obj)
    {
        return (string)obj.GetValue(DynamicKeyProperty);
    }

    public static void SetDynamicKey(DependencyObject obj, string value)
    {
        obj.SetValue(DynamicKeyProperty, value);
    }

    private static void OnDynamicKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            if (d is Image img)
            {
                // Only string values take effect; setting the key to null leaves the previous
                // resource reference on the image.
                if (e.NewValue is string key)
                {
                    string resourceKey = ProductInfo.ImagePrefix + key;

                    try
                    {
                        img.SetResourceReference(Image.SourceProperty, resourceKey);
                    }
                    catch
                    {
                        Log.WriteErrorLog("E @ ImageResourcePrefixHelper - Failed to apply dynamic resource: " + resourceKey);
                    }
                }
            }
            
        }
        catch (Exception ex)
        {
            Log.WriteErrorLog("E @ ImageResourcePrefixHelper - OnDynamicKeyChanged : " + ex.ToString());
        }
      
    }
}
}
