/*
 * XAML markup extension that loads an embedded image resource by the name in Source, returning
 * null when no name is given.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelbeLia.Utils
{
    /// <summary>
    /// ContentProperty lets XAML supply Source as the extension's unnamed argument.
    /// </summary>
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(System.IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }

            return ImageSource.FromResource(Source);
        }

    }
}
