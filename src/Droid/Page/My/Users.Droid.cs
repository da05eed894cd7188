/*
 * Android screen that lists every user held in AppData's AllUsersCollections through a
 * UsersAdapter, with a localized upper-case title and a back arrow.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Int.Droid.Extensions;
using Int.Core.Network.Singleton;
using Core.BL;
using Core;
using Droid.Adapter;

namespace Droid.Page.My
{
    [Activity(Label = "Users", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Users : BasePage
    {
        TextView _titleText;
        RelativeLayout _arrowBack;
        ListView _listUsers;
        /// <summary>
        /// Holds the users list; it is set in InitViews and handed to the adapter.
        /// </summary>
        IList<GeneralUserModel> _collection;
        protected override int LayoutResource => Resource.Layout.Page_Users;
        protected override void FindViews()
        {
            _titleText = FindViewById<TextView>(Resource.Id.lblTitle);
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.llArrowBack);
            _listUsers = FindViewById<ListView>(Resource.Id.listUsers);
        }
        protected override void HandlerViews()
        {
            _arrowBack.Click += ArrowBack_Click;
        }
        /// <summary>
        /// The font and the data load are set here; the title text itself comes from
        /// TranslateViews.
        /// </summary>
        protected override void InitViews()
        {
            _titleText.SetFont(Fonts.QuicksandBold);
            // The list is read straight from the singleton, and no request is made here.
            _collection = AppData.Instance.AllUsersCollections;
            PopulateData();
        }
        void PopulateData()
        {
            _listUsers.Adapter = new UsersAdapter(this, _collection);
            // A zero divider height removes the separator lines between rows.
            _listUsers.DividerHeight = 0;
        }
        protected override void RemoveHandlerViews()
        {
        }
        protected override void TranslateViews()
        {
            // ToUpperInvariant keeps the upper-casing independent of the device culture.
            _titleText.Text = Core.Resource.Page.RAdmin.UsersTitle.ToUpperInvariant();
        }
        void ArrowBack_Click(object sender, EventArgs e)
        {
            GoToBackActivity();
        }
    }
}
