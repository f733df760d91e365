// Stand-in for Silverlight's System.Windows.Controls: panels keep their children and set each
// child's parent, so clicks bubble; nothing is laid out or drawn.
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
    }

    public class Canvas : Panel
    {
    }

    public class Grid : Panel
    {
    }

    public class UserControl : FrameworkElement
    {
        UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                content = value;
                // In this stub, setting Content to null throws NullReferenceException, unlike
                // Silverlight, which accepts null. The old content's Parent is not cleared either.
                content.Parent = this;
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
    }
}
