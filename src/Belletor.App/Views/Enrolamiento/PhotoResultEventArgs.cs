using System;

namespace Belletor.App.Views.Enrolamiento
{
    /// <summary>
    /// Result of IneCameraPage: Success with the photo's bytes and the side (IsBack), or a cancel.
    /// </summary>
    public class PhotoResultEventArgs : EventArgs
    {
        public PhotoResultEventArgs()
        {
        }

        public PhotoResultEventArgs(byte[] image, bool isBack)
        {
            Success = image != null && image.Length > 0;
            Image = image;
            IsBack = isBack;
        }

        public bool Success { get; }
        public byte[] Image { get; }
        public bool IsBack { get; }
    }
}
