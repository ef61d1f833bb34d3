/*
 * An image viewer with quarter-turn rotation and zoom-to-fit. SetImage stores a URI and shows it
 * upright. Each rotation rebuilds the bitmap from that URI. The first Loaded shows the image, then
 * fits it into the zoom area after a short delay.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace VelreLio.UiControls
{
    public partial class ImageViewerControl : UserControl
    {
        private Rotation _rotation = Rotation.Rotate0;
        private Uri _imageUri;
        private bool _loaded = false;

        public ImageViewerControl() => InitializeComponent();

        internal void SetImage(Uri imageUri)
        {
            _imageUri = imageUri;
            ApplyRotation(Rotation.Rotate0);
        }

        private void ApplyRotation(Rotation rotation)
        {
            _rotation = rotation;

            // The rotation is kept even with no image yet.
            if (_imageUri == null)
                return;

            var quarterTurns = (int)rotation;
            // Rotation's values 0–3 map to 0, 90, 180, 270 degrees; the transform starts from the
            // source each time, so turns do not pile up.
            var rotatedImage = new TransformedBitmap(new BitmapImage(_imageUri), new RotateTransform(quarterTurns * 90));

            ImgMain.Source = rotatedImage;
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_loaded)
                return;

            _loaded = true;
            BtnOriginal.Visibility = Visibility.Collapsed;
            ApplyRotation(Rotation.Rotate0);
            await Task.Delay(300);
            FitToView();
        }

        private void FitToView()
        {
            // Example: zoom area 800 wide, image 400×300, gives scale 2 and zoom value 600.
            var scale = Zoomer.ActualWidth / ImgMain.ActualWidth;
            var value = scale * Math.Min(ImgMain.ActualWidth, ImgMain.ActualHeight);

            Zoomer.SetZoom(value);
        }

        /// <summary>
        /// Turns the image a further quarter turn; Original then brings it back upright.
        /// </summary>
        private void BtnRotate_Click(object sender, RoutedEventArgs e)
        {
            // Rotate270 (3) plus one is 4, which %4 wraps to Rotate0.
            ApplyRotation((Rotation)(((int)_rotation + 1) % 4));
            BtnOriginal.Visibility = Visibility.Visible;
        }

        private void BtnFit_Click(object sender, RoutedEventArgs e)
        {
            FitToView();
        }

        private void BtnOriginal_Click(object sender, RoutedEventArgs e)
        {
            ApplyRotation(Rotation.Rotate0);
            BtnOriginal.Visibility = Visibility.Collapsed;
        }
    }
}
