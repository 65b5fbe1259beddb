// Stand-in for the camera plug-in (Plugin.Media): no camera here. The camera is available when the
// setting CAMERA_PHOTO names an existing image file, whose bytes are the photo taken.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Medium
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        readonly byte[] _bytes;

        public MediaFile(byte[] bytes)
        {
            _bytes = bytes;
        }

        public Stream GetStream()
        {
            return new MemoryStream(_bytes, false);
        }

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        static string PhotoPath => Environment.GetEnvironmentVariable("CAMERA_PHOTO");

        public bool IsCameraAvailable => !string.IsNullOrEmpty(PhotoPath) && File.Exists(PhotoPath);

        public bool IsTakePhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(new MediaFile(File.ReadAllBytes(PhotoPath)));
        }
    }
}
