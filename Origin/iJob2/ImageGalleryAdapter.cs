using System;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

using MideZo.Android.Core.Helpers;

namespace Origin.iJob2
{
	/// <summary>
	/// Fills the gallery's grid with a thumbnail of each picture file, in the order of the list, so
	/// a grid position indexes the same list. Each thumbnail is decoded once, at a reduced sample
	/// size, and kept until MyDispose.
	/// </summary>
	public class ImageGalleryAdapter : BaseAdapter
	{
		LayoutInflater _layoutInflater;
		List<string> _imageFilePaths;
		Dictionary<int, Bitmap> _thumbnails = new Dictionary<int, Bitmap>();

		public ImageGalleryAdapter(Context context, List<string> imageFilePaths)
		{
			_layoutInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			_imageFilePaths = imageFilePaths;
		}

		public override int Count
		{
			get { return _imageFilePaths.Count; }
		}

		/// <summary>
		/// The position stands in for the item, as in SelectedAdapter.
		/// </summary>
		public override Object GetItem(int position)
		{
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ImageView ivThumbnail;
			if (convertView == null)
			{
				ivThumbnail = (ImageView)_layoutInflater.Inflate(Resource.Layout.GalleryItem, parent, false);
			}
			else
			{
				ivThumbnail = (ImageView)convertView;
			}

			// A picture that cannot be read leaves its cell empty rather than failing the grid.
			ivThumbnail.SetImageBitmap(GetThumbnail(position));

			return ivThumbnail;
		}

		private Bitmap GetThumbnail(int position)
		{
			Bitmap thumbnail;
			if (_thumbnails.TryGetValue(position, out thumbnail))
			{
				return thumbnail;
			}

			try
			{
				string filePath = _imageFilePaths[position];

				BitmapFactory.Options options = new BitmapFactory.Options();
				options.InJustDecodeBounds = true;
				BitmapFactory.DecodeFile(filePath, options);

				ImageModel image = new ImageModel(options.OutWidth, options.OutHeight);
				options.InJustDecodeBounds = false;
				options.InSampleSize = image.CalculateSampleSize(Glob.BusLogic.iJob2Settings.photoThumbnailWidth, Glob.BusLogic.iJob2Settings.photoThumbnailHeight);

				thumbnail = BitmapFactory.DecodeFile(filePath, options);
			}
			catch (Exception ex)
			{
				AppLog.LogException("GetThumbnail", ex);
				thumbnail = null;
			}

			_thumbnails[position] = thumbnail;
			return thumbnail;
		}

		/// <summary>
		/// Frees the decoded thumbnails; called when the gallery closes.
		/// </summary>
		public void MyDispose()
		{
			foreach (Bitmap thumbnail in _thumbnails.Values)
			{
				if (thumbnail != null)
				{
					thumbnail.Recycle();
					thumbnail.Dispose();
				}
			}
			_thumbnails.Clear();
		}
	}
}
