/*
 * Holds a list view that asks for more data when its last row appears, and a helper that shows
 * short or long alerts through the registered IMessage implementation.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System.Windows.Input;

namespace PelbeLia.Utils
{
    public class ListViewControl : ListView
    {



        #region LoadMoreCommand Implementation    
        /// <summary>
        /// Two-way bindable command, null by default; with no command bound the list never requests
        /// more.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(
                propertyName: "LoadMoreCommand",
                returnType: typeof(ICommand),
                declaringType: typeof(ListViewControl),
                defaultValue: default(ICommand),
                defaultBindingMode: BindingMode.TwoWay);

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }
        #endregion

        public ListViewControl(ListViewCachingStrategy strategy) : base(strategy)
        {
            ItemAppearing += ListViewControl_ItemAppearing;
        }
        public ListViewControl()
        {
            ItemAppearing += ListViewControl_ItemAppearing;
        }

        private void ListViewControl_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = this.ItemsSource as System.Collections.IList;

            // Only the last row of ItemsSource counts, and an ItemsSource that is not an IList
            // never triggers loading.
            if (items != null && e.Item == items[items.Count - 1])
            {
                // Pages are taken to hold 20 items, so only a count that is a multiple of 20
                // suggests more may follow: 40 rows fires the command, while 35 means the last
                // page came back short and nothing is requested.
                if (items.Count>=20 && (items.Count%20)==0)
                {
                    if (LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                        LoadMoreCommand.Execute(null);
                }
                
            }

        }
    }

    public static class XFToast
    {
        public static void ShortMessage(string message)
        {
            // DependencyService resolves IMessage on every call, so a platform implementation must
            // be registered before the first message.
            DependencyService.Get<IMessage>().ShortAlert(message);
        }

        public static void LongMessage(string message)
        {
            DependencyService.Get<IMessage>().LongAlert(message);
        }
    }
}
