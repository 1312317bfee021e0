/*
 * Pairs a name with a UI element and keeps such pairs in an observable collection. The name
 * indexer and ContainsField both scan items in order with case-sensitive string equality, so with
 * duplicate names the first match wins.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace BRASATEC.Windows.InfragisticsExtensions
{
    public class FieldAdorner
    {
        public string Name { get; set; }
        public FrameworkElement Adorner { get; set; }

    }
    public class FieldAdornerCollection : ObservableCollection<FieldAdorner>
    {
        public FieldAdorner this[string fieldname]
        {
            get
            {
                foreach (var item in Items)
                {
                    if (item.Name == fieldname)
                    {
                        return item;
                    }
                }
                // An unknown name yields null rather than an exception.
                return null;
            }
        }
        public bool ContainsField(string fieldname)
        {
            foreach (var item in Items)
            {
                if (item.Name == fieldname)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
