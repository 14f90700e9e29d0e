/*
 * Scales or crops images with GDI+ into new bitmaps and can save them. Each string-path overload
 * loads the source with Image.FromFile, passes it to the matching Image overload and disposes it
 * afterwards. Each save overload builds the image through the returning overload, saves it and
 * disposes it. Returned images are new bitmaps that the caller must dispose, and they do not need
 * the source to stay open.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace BRATALOR.Utility
{

    #region Exception

    /// <summary>
    /// Thrown for an unsupported ThumbnailMode with ErrorCode "99". Having no access modifier, it
    /// is internal, so outside callers can catch it only as Exception.
    /// </summary>
    class ThumbnailException: Exception 
    {
        public readonly string ErrorCode;
        
        public ThumbnailException(string errorCode, string message):base(message)
        {
            this.ErrorCode = errorCode;
        }
    }
    #endregion

    /// <summary>
    /// ThumbnailHelper 的摘要说明。
    /// </summary>
	public class ThumbnailHelper
	{

        /// <summary>
        /// 根据提供的原始图片生成缩略图
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="mode"></param>
        public static Image GetThumbnail(Image sourceImage, int width,int height, ThumbnailMode mode)
        {
            int orignWidth = sourceImage.Width;
            int origHeight = sourceImage.Height;
            int towidth;
            int toheight;
            double factor;
            switch (mode)
            {
                case ThumbnailMode.FixedHeightWidth:
                    // Both sizes are used as given, so the whole source is stretched and its
                    // aspect ratio may change.
                    towidth = width;
                    toheight = height;
                    break;
                case ThumbnailMode.WidthBased:
                    towidth = width;
                    // Only the width argument counts here, and height is derived to keep the
                    // aspect ratio. For example, 800x600 to width 200 gives factor 0.25 and height
                    // 150.
                    factor = (double)width / (double)orignWidth;
                    toheight = Convert.ToInt32(origHeight*factor);
                    break;
                case ThumbnailMode.HeightBased:
                    toheight = height;
                    // Mirror of WidthBased, with the width argument ignored. For example, 600x400
                    // to height 100 gives factor 0.25 and width 150.
                    factor = (double)height / (double)origHeight;
                    towidth = Convert.ToInt32(orignWidth * factor);                
                    break;
                default:
                    throw new ThumbnailException("99","Invalid Thumbnail Mode");
            }
            
            Graphics g = null;
            
            try 
            {            

                // A computed size that rounds to 0 makes the Bitmap constructor throw
                // ArgumentException. For example, 1000x1 scaled to width 100 gives height 0.
                Image bmp = new Bitmap(towidth,toheight);

	            g = Graphics.FromImage(bmp);
                g.InterpolationMode=InterpolationMode.High; //双三次插值法
                //期望获得的高质量的图像   
                g.SmoothingMode=SmoothingMode.HighQuality;//高质量，低速度呈现
                //clear画布   
                g.Clear(Color.Transparent);
                Rectangle destRect = new Rectangle(0,0,towidth,toheight);
                Rectangle origRect = new Rectangle(0,0,orignWidth,origHeight);

                // The whole source rectangle is drawn into the whole target, so the scaling comes
                // only from the size difference.
                g.DrawImage ( sourceImage, destRect,origRect,GraphicsUnit.Pixel);
                return bmp;
            }
            finally 
            {

                // Only the Graphics is disposed here. The bitmap is returned and belongs to the
                // caller.
                if (g != null)
                    g.Dispose();

            }
        }

        public static Image GetThumbnail(string fileName, int width,int height, ThumbnailMode mode)
        {
            // Image.FromFile keeps the file locked until disposal. The using block releases it
            // once the thumbnail, a separate bitmap, has been drawn.
            using (Image sourceImage = Image.FromFile(fileName))
            {
                return GetThumbnail(sourceImage,width,height,mode);
            }
        }

        /// <summary>
        /// 根据提供的原始图片创建一个缩略图
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destFileName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="mode"></param>
        public static void GetThumbnail(Image sourceImage, string destFileName,int width,int height, ThumbnailMode mode, ImageFormat saveFormat)
        {
            
            Image image = GetThumbnail(sourceImage,width,height,mode);
            
            try
            {
                image.Save(destFileName,saveFormat); 
            }
            finally
            {
                // The thumbnail exists only to be saved, so it is disposed even when Save throws.
                image.Dispose();
            }
        }

        public static void GetThumbnail(string sourceFileName, string destFileName,int width,int height, ThumbnailMode mode, ImageFormat saveFormat)
        {
            using (Image sourceImage = Image.FromFile(sourceFileName))
            {
                GetThumbnail(sourceImage,destFileName,width,height,mode,saveFormat);
            }
        }

        public static Image GetThumbnail(Image sourceImage, int offsetX,int offsetY ,int width,int height)
        {            
            Image bmp = new Bitmap(width,height);
            Graphics g = null;
            
            try 
            {            
	            g = Graphics.FromImage(bmp);
                g.InterpolationMode=InterpolationMode.High; //双三次插值法
                //期望获得的高质量的图像   
                g.SmoothingMode=SmoothingMode.HighQuality;//高质量，低速度呈现
                //clear画布   
                g.Clear(Color.Transparent);
                Rectangle destRect = new Rectangle(0,0,width,height);
                // Source and target rectangles have the same size, so this copies a region 1:1
                // without scaling. Offset (100,50) with 200x100 takes source pixels x 100-299 and
                // y 50-149. Any part outside the source stays transparent from the Clear above.
                Rectangle origRect = new Rectangle(offsetX,offsetY,width,height);

                g.DrawImage ( sourceImage, destRect,origRect,GraphicsUnit.Pixel);
                return bmp;
            }
            finally 
            {

                if (g != null)
                    g.Dispose();

            }
        }

        public static Image GetThumbnail(string sourceFileName, int offsetX,int offsetY ,int width,int height)
        {
            using (Image sourceImage = Image.FromFile(sourceFileName))
            {
                return GetThumbnail(sourceImage,offsetX,offsetY,width,height);
            }
        }

        /// <summary>
        /// 根据提供的原始图片创建一个缩略图
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="destFileName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void GetThumbnail(Image sourceImage, string destFileName, int offsetX,int offsetY, int width,int height, ImageFormat saveFormat)
        {
            Image image = GetThumbnail(sourceImage,offsetX,offsetY,width,height);
            
            try
            {
                image.Save(destFileName,saveFormat); 
            }
            finally
            {
                image.Dispose();
            }
        }

        public static void GetThumbnail(string sourceFileName, string destFileName,int offsetX,int offsetY, int width,int height, ImageFormat saveFormat)
        {
            using (Image sourceImage = Image.FromFile(sourceFileName))
            {
                GetThumbnail(sourceImage,destFileName,offsetX,offsetY,width,height,saveFormat);
            }
        }

        public static void GetImageSize(string fileName, out int width, out int height)
        {
            // Loads the whole image just to read its dimensions, then releases the file.
            using (Image img = Image.FromFile(fileName))
            {
                width = img.Width;
                height = img.Height;
            }
        }

    }
}
