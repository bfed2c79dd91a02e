/*
 * Shows a remote image in an ImageView. The default bitmap stays on the view while
 * CachedDownloadManager fetches the URL. The result is then decoded, optionally downsampled, and
 * set on the view. Responses and downloads for a URL that is no longer current are dropped or
 * cancelled, so only the latest URL reaches the view. ImageDidLoad fires after each image is set.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;
using Ralnevex.Network;
using Drawing = System.Drawing;

namespace Ralnevex.UI
{
    public class AsyncImageLoader
    {

        public AsyncImageLoader(ImageView target) { 
            if(target == null){
                throw new Exception("target cannot be null");  
            }
            _target = target;
        }

        /// <summary>
        /// Starts the download at once. Unlike setting ImageUrl, it does not first put the default
        /// image on the target.
        /// </summary>
        public AsyncImageLoader(ImageView target, String imgurl, Bitmap defaultimage)
        {
            _defaultImage = defaultimage;
            _imgUrl = imgurl;
            _target = target;
            DownloadImage();
        }

        private String _imgUrl;
        private Bitmap _defaultImage;
        public bool ResizeImage { get; set; }
        public Drawing.Size? ResizeToFit { get; set; }
        public event EventHandler ImageDidLoad;

        bool downloading;

        private ImageView _target;
        public ImageView Target
        {
            get { return _target; }
        }

        public Bitmap DefaultImage
        {
            get
            {
                return _defaultImage;
            }
            set
            {
                if (value != _defaultImage)
                {
                    _defaultImage = value;
                    // The new default is shown only while a download is pending or there is no
                    // URL, so an image that has already loaded isn't replaced.
                    if (downloading || _imgUrl == null)
                    {
                        _target.SetImageBitmap(_defaultImage);
                    }
                }
            }
        }

        public String ImageUrl
        {
            get
            {
                return _imgUrl;
            }
            set
            {
                // Only a different URL triggers a reload. Setting null shows the default image and
                // downloads nothing.
                if (value != _imgUrl)
                {
                    _imgUrl = value;
                    LoadImage();
                }
            }
        }

        void LoadImage()
        {
            _target.SetImageBitmap(_defaultImage);
            DownloadImage();
        }

        void DownloadImage()
        {
            if (ImageUrl == null)
            {
                return;
            }

            downloading = true;
            CachedDownloadManager.Instance.StartRequest(_imgUrl, async (obj) =>
            {
                // The URL may have changed since the request started, so a response for an older
                // URL, or a cancelled one, is ignored.
                if (_imgUrl == obj.HttpRequest?.RequestUri?.OriginalString && obj.Canceled == false)
                {
                    Bitmap bitmap;

                    // Downsampling needs a target size. It uses ResizeToFit when set, otherwise
                    // the view's laid-out size, which is 0 before layout.
                    if (ResizeImage && ((_target.Width > 0 && _target.Height > 0) || ResizeToFit.HasValue))
                    {
                        bitmap = await DecodeSampledBitmapFromFile((obj as CacheDownloadResponse).FilePath, ResizeToFit?.Width ?? _target.Width, ResizeToFit?.Height ?? _target.Height);
                    }
                    else
                    {
                        bitmap = await BitmapFactory.DecodeByteArrayAsync(obj.Content, 0, obj.Content.Length);
                    }

                    _target.SetImageBitmap(bitmap);
                    downloading = false;
                    if (ImageDidLoad != null)
                    {
                        ImageDidLoad(this, EventArgs.Empty);
                    }
                }
            }, DownloadProgress);
        }


        void DownloadProgress(DownloadProgress progress)
		{
			// Flags a download for cancellation when its URL is no longer the current one.
			if (progress.Request.RequestUri.OriginalString != _imgUrl)
			{
                progress.ShouldCancelDownload = true;
            }
        }

        /// <summary>
        /// Picks the largest power of two that keeps both decoded sides at least the requested
        /// size. For 4000x3000 into 500x500, the halved sides are 2000 and 1500. The size doubles
        /// from 1 to 2 to 4 while 1500/s and 2000/s stay at least 500, so it returns 4 and decodes
        /// 1000x750.
        /// </summary>
        public static int calculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            var height = options.OutHeight;
            var width = options.OutWidth;
            var inSampleSize = 1;

            if (height > reqHeight || width > reqWidth)
            {

                var heightRatio = height / 2;
                var widthRatio = width / 2;

                while (heightRatio / inSampleSize >= reqHeight
                       && widthRatio / inSampleSize >= reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        /// <summary>
        /// The first pass decodes only the bounds into options, so the sample size can be chosen
        /// before the full, smaller decode.
        /// </summary>
        public static async Task<Bitmap> DecodeSampledBitmapFromFile(String file, int reqWidth, int reqHeight)
        {
            var options = new BitmapFactory.Options();
            options.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(file, options);

            options.InSampleSize = calculateInSampleSize(options, reqWidth, reqHeight);
            options.InJustDecodeBounds = false;
            return await BitmapFactory.DecodeFileAsync(file, options);

        }
    }

}
