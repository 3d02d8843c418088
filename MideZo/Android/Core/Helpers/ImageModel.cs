namespace MideZo.Android.Core.Helpers
{
    /// <summary>
    /// This class models an image given a width and height.
    /// </summary>
    public class ImageModel
    {
        public int Height { get; set; }
        public int Width { get; set; }

        public ImageModel(int width, int height)
        {
            Height = height;
            Width = width;
        }

        // Algo based on https://developer.android.com/topic/performance/graphics/load-bitmap#java
        public int CalculateSampleSize(int targetWidth, int targetHeight)
        {
            int inSampleSize = 1;

            if (Width > targetWidth || Height > targetHeight)
            {
                int halfWidth = Width / 2;
                int halfHeight = Height / 2;

                // Doubles only while both halves still reach their targets, so the result is a
                // power of two and each decoded side stays at least the target. Example: 4000x3000
                // for 1000x750 halves to 2000x1500 and returns 4, giving 1000x750.
                while ((halfWidth / inSampleSize) >= targetWidth
                        && (halfHeight / inSampleSize) >= targetHeight)
                {
                    inSampleSize *= 2;
                }
            }

            return inSampleSize;
        }

        // The purpose of this calculation is to try to scale images exactly to device width/height.
        public float CalculateExactScaleToFitWithinDimensions(int targetWidth, int targetHeight)
        {
            // Initially try scaling by width
            float scaleFactor = (float)targetWidth / Width;

            // Then check if height overflows
            if (Height * scaleFactor > targetHeight)
            {
                // Width scaling made the height too tall, so height decides. Example: 1000x2000
                // into 1000x1000 gives 1 by width, then 0.5 by height.
                scaleFactor = (float)targetHeight / Height;
            }

            return scaleFactor;
        }
    }
}
