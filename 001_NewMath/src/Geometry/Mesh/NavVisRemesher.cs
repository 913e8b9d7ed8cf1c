/*
 * Cuts a space-separated point text file into numbered block files, and builds a grid mesh from a
 * depth-map image and a panorama image. GetPseudoMesh makes one vertex per depth pixel, placed by
 * two angles and a depth read from its bytes, and colors it from the panorama. It then joins
 * neighbouring pixels into triangles.
 */
using NewMath.Algebra;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using UnityEngine;

namespace NewMath.Geometry.Mesh
{
  public static class NavVisRemesher
  {
    /// <summary>
    /// Appends, so a rerun adds to existing block files instead of replacing them.
    /// </summary>
    private static void AppendAllLines(string path, IEnumerable<string> lines)
    {
      using (StreamWriter writer = new StreamWriter(path, true))
      {
        foreach (string line in lines)
        {
          writer.WriteLine(line);
        }
      }
    }

    public static void SplitPts(string fileName) // reformat navvis pts file to pts files with 7 columns
    {
      int c = 0;
      List<string> newPts = new List<string>();
      using (var fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (var bs = new BufferedStream(fs))
      using (var sr = new StreamReader(bs))
      {
        string line;
        while ((line = sr.ReadLine()) != null)
        {
          // Such a line opens a new block as its first line; lines before the first such line are
          // not written.
          if (line.Split(' ').Length != 7) // navvis dimension
          {
            // Blocks are named fileName plus the counter, e.g. "scan.pts1", "scan.pts2".
            if (c > 0)
              AppendAllLines(fileName + c.ToString(), newPts); // save the data
            c++;
            newPts = new List<string>(); // reset the list
          }
          newPts.Add(line);
        }
        if (c > 0)
          AppendAllLines(fileName + c.ToString(), newPts); // save the last block
      }
    }

    public static unsafe PseudoMesh GetPseudoMesh(string panoramaFilename, string depthMapFilename)
    {
      PseudoMesh mesh = new PseudoMesh();

      using Bitmap panoramaImage = Image.FromFile(panoramaFilename) as Bitmap;
      using Bitmap depthMapImage = Image.FromFile(depthMapFilename) as Bitmap;
      if (depthMapImage == null)
        return mesh;
      // Each pixel takes eight bytes in this format, so pixel h starts at byte h * 8.
      BitmapData depthMapData = depthMapImage.LockBits(new Rectangle(new Point(), depthMapImage.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format64bppArgb);

      byte* depthBytes = (byte*)(void*)depthMapData.Scan0;

      for (int h = 0; h < depthMapImage.Width * depthMapImage.Height; h++)
        { int k = h / depthMapImage.Width; int n = h - k * depthMapImage.Width;
          // A zero byte counts as 255, and byte 5 adds steps of 1/32, so b = 10 and byte 5 = 16
          // give l = 10.5.
          byte b = depthBytes[h * 8 + 2], c = (b == 0) ? (byte)255 : b;
          float l = c + depthBytes[h * 8 + 5] / 32f; // replace the 2nd and 3rd byte by real depth
         
          // Both angles divide by the width: with width 100, row 25 gives alpha = π/2 and column
          // 50 gives beta = π.
          double alpha = 2 * Math.PI * k / depthMapImage.Width;
          double beta = 2 * Math.PI * n / depthMapImage.Width;

          double mmX = l * Math.Sin(alpha) * Math.Cos(beta);
          double mmY = l * Math.Sin(alpha) * Math.Sin(beta);
          double mmZ = l * Math.Cos(alpha);

          Matrix4D matrix = new Matrix4D(0, 0, 0, 0, 0, 0);

          // Depth coordinates are scaled to the panorama size, so the two images may differ in
          // resolution.
          System.Drawing.Color pp = panoramaImage.GetPixel(n * panoramaImage.Width / depthMapImage.Width, k * panoramaImage.Height / depthMapImage.Height);
          mesh.VerticesAdd(new Vector3D(mmX, mmY, mmZ), new Vector3D(0, 0, 1), new UnityEngine.Color32(pp.R, pp.G, pp.B, pp.A), matrix);
          // Each quad is two triangles joining the previous row and column.
          if (k > 0 && n > 0)
          {
            // Vertex indices are row * width + column, matching the order pixels are added, so the
            // two triangles cover the square between this pixel and its upper-left neighbour.
            mesh.TrianglesAdd((k - 1) * depthMapImage.Width + n - 1, (k - 1) * depthMapImage.Width + n, (k) * depthMapImage.Width + n - 1);
            mesh.TrianglesAdd((k - 1) * depthMapImage.Width + n, (k) * depthMapImage.Width + n, (k) * depthMapImage.Width + n - 1);
          }
        }

      depthMapImage.UnlockBits(depthMapData);

      return mesh;
    }
  }
}
