using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Int.Droid.Controllers.PagerAnimated
{
    /// <summary>
    /// Makes the page views of a pager from its items and reports taps on them.
    /// </summary>
    public class PagerAnimatedAdapter<T>
    {
        public class PagerItemClickEventArgs : EventArgs
        {
            public T PageData { get; set; }
        }

        private readonly Func<View> _inflate;
        private readonly Action<View, T> _init;

        public PagerAnimatedAdapter(IList<T> items, Func<View> inflate, Action<View, T> init)
        {
            Items = items;
            _inflate = inflate;
            _init = init;
        }

        public IList<T> Items { get; set; }

        public event EventHandler<PagerItemClickEventArgs> ItemClick;

        /// <summary>
        /// Makes the page of that position; selected runs first on a tap of any of its views.
        /// </summary>
        public View GetPage(int position, Action selected)
        {
            var page = _inflate();
            OnTap(page, selected);
            _init(page, Items[position]);
            page.Click += (sender, e) => ItemClick?.Invoke(this, new PagerItemClickEventArgs {PageData = Items[position]});
            return page;
        }

        private static void OnTap(View view, Action selected)
        {
            view.Click += (sender, e) => selected();
            if (view is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    OnTap(group.GetChildAt(i), selected);
        }
    }

    /// <summary>
    /// A row of pages, one for each item of its adapter; CurrentItem is the page in front. A tap
    /// on any view of a page first brings that page to the front, as a swipe to it would.
    /// </summary>
    public class AnimatedPager<T> : LinearLayout
    {
        private PagerAnimatedAdapter<T> _adapter;
        private EventHandler<PagerAnimatedAdapter<T>.PagerItemClickEventArgs> _click;

        public AnimatedPager(Context context) : base(context)
        {
        }

        public int CurrentItem { get; private set; }

        public PagerAnimatedAdapter<T> Adapter
        {
            get => _adapter;
            set
            {
                _adapter = value;
                _adapter.ItemClick += (sender, e) => _click?.Invoke(this, e);
                Rebuild();
            }
        }

        public void SetCurrentItem(int item, bool smoothScroll) => CurrentItem = Math.Max(0, Math.Min(item, _adapter.Items.Count - 1));

        public void SetOnClickEventHandler(EventHandler<PagerAnimatedAdapter<T>.PagerItemClickEventArgs> handler) => _click = handler;

        public void SetOnClickEventHandler<TItem>(EventHandler<PagerAnimatedAdapter<TItem>.PagerItemClickEventArgs> handler) =>
            _click = (EventHandler<PagerAnimatedAdapter<T>.PagerItemClickEventArgs>) (object) handler;

        public void UpdateCollection(IList<T> items)
        {
            _adapter.Items = items;
            Rebuild();
        }

        public void UpdateCollection<TItem>(IList<TItem> items) => UpdateCollection((IList<T>) items);

        /// <summary>
        /// Takes the page in front out of the pager and hands its item to removed.
        /// </summary>
        public void RemoveActiveItem<TItem>(Action<TItem> removed)
        {
            if (_adapter.Items.Count == 0) return;
            var item = _adapter.Items[CurrentItem];
            _adapter.Items.RemoveAt(CurrentItem);
            Rebuild();
            removed((TItem) (object) item);
        }

        private void Rebuild()
        {
            RemoveAllViews();
            for (var i = 0; i < _adapter.Items.Count; i++)
            {
                var position = i;
                AddView(_adapter.GetPage(i, () => CurrentItem = position));
            }

            SetCurrentItem(CurrentItem, false);
        }
    }
}
