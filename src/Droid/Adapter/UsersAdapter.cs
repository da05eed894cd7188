/*
 * Binds a list of user records to rows showing full name, email and last-activity time, using the
 * view-holder pattern. The first time a row is created, its three text views are looked up and
 * styled once, and the holder is stored in the row's Tag so recycled rows skip those lookups.
 */
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using Core;
using Core.BL;
using Core.Extensions;
using Core.Resource.Page;
using Int.Droid.Extensions;
using Java.Lang;
using Int.Core.Extensions;

namespace Droid.Adapter
{
	public class UsersAdapter : BaseAdapter<GeneralUserModel> 
	{

		IList<GeneralUserModel> _items;
		Context _context;

		public UsersAdapter(Context context, IList<GeneralUserModel>  items) : base (){
			this._context = context;
			this._items = items;
		}

		public override GeneralUserModel this[int position] {  
			get { return _items [position]; }
		}
		public override int Count {
			// A null list is treated as empty, so the list shows no rows instead of throwing.
			get { return _items == null ? 0 : _items.Count; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View row = convertView;
			ViewHolder holder = null;
			GeneralUserModel item = _items[position];
			// A recycled view without a ViewHolder tag is dropped and a new row is inflated.
			if (row != null) holder = row.Tag as ViewHolder;
			if (holder == null)
			{
				holder = new ViewHolder();
				var inflater = _context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
				row = inflater.Inflate(Resource.Layout.My_Row_User, null);
				holder.Name = row.FindViewById<TextView>(Resource.Id.updateUser_name);
				holder.Email = row.FindViewById<TextView>(Resource.Id.updateUser_email);
				holder.LastAccess = row.FindViewById<TextView>(Resource.Id.updateUser_lastAccess);

				holder.Name.SetFont(Fonts.AldrichRegular);
				holder.Email.SetFont(Fonts.AldrichRegular);
				holder.LastAccess.SetFont(Fonts.AldrichRegular);

				row.Tag = holder;
			}

			holder.Name.Text = $"{item.FirstName} {item.LastName}";
			holder.Email.Text = item.Email;
			// The localized label is followed by LastActivity, formatted from epoch seconds.
			holder.LastAccess.Text = $"{RAdmin.LastActivity}: {item.LastActivity.DateFromEpochSeconds()}";
			return row;
		}
    }
	/// <summary>
	/// Derives from Java.Lang.Object so it can be stored in a View's Tag.
	/// </summary>
	public class ViewHolder : Java.Lang.Object
	{
		public TextView Name { get; set; }
		public TextView Email { get; set; }
		public TextView LastAccess { get; set; }
	}

	
}
