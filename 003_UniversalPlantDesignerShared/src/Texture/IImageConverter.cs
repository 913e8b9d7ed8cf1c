/*
 * Image operations behind IDisposable: pixel grid access, encoding to a file format, and Resize
 * and CreateNewConverter returning further converters.
 */
using System;
using UnityEngine;

namespace UniversalPlantDesignerShared.Texture
{
    public interface IImageConverter: IDisposable
    {
        Color32[,] GetImageContent();
        byte[] GetImage(ImageFileFormat format);
        IImageConverter Resize(int width, int height);
        void GetWidthHeight(out int width, out int height);
        IImageConverter CreateNewConverter(Color32[,] colors);
        bool HasAlpha();
    }

    public enum ImageFileFormat
    {
        Unknown,
        Png,
        Jpeg,
        /// <summary>
        /// Ktx2 is pinned to 6, so its number does not depend on the members before it.
        /// </summary>
        Ktx2 = 6
    }
}
