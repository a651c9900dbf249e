using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls
{
  //Class used to assist in the searching of the Icon fields returned by the DTM catalogue queries
  //Icons are stored in an index of both external file names and 
  //indices in an array of image details
  internal class IconDataSearch
  {
    #region protected or private types

    class IconData
    {
      #region private data
      private string m_file;    //File name for external file
      private int m_index;      //Index down in the imagelist
      #endregion

      #region Constructor
      ///<summary>
      ///  Icon data constructor
      ///</summary>
      ///<param name='file'>
      ///  External file name
      ///</param>
      ///<param name='index'>
      ///  Index to the cache inside the imagelist
      ///</param>
      internal IconData(string file, int index) {
        m_file = file;
        m_index = index;
      }
      #endregion

      #region internal properties
      internal string File {
        get { return m_file; }
      }
      internal int Index {
        get { return m_index; }
      }			
      #endregion
    }

    #endregion

    #region private data
    private ArrayList m_externalIcons;    //list of external icon files
    private ImageList m_stdImageList;     //Standard (system consumable) form of the icons    
    #endregion

    #region constructor
    public IconDataSearch(ImageList list) {
      m_stdImageList = list;
      m_externalIcons = new ArrayList();
    }
    #endregion

    /// <summary>
    /// Returns an index into the shared image list. Returns -1 for an empty name, a missing file or
    /// a file that is not a valid icon. Each file is loaded once, cached by its exact string, so a
    /// different spelling of the same path loads it again. Images are only ever appended.
    /// </summary>
    public int GetImageIndex(string iconFile) {
      //The ImageList in the associated TreeView or ListView must already contain 
      //the icons, so that they are available whenever the list is redrawn.

      if (iconFile == null || iconFile.Length == 0)
        return -1;

      foreach (IconData iconData in m_externalIcons) {
        if (iconFile == iconData.File)
          return iconData.Index;
      }

      //Is there anything there?
      if (File.Exists(iconFile) == false)
        return -1;

      //Read the icon in as an object and convert it to a 'proper' image type and cache
      //the image location.
      int index;
      try {
        Icon iconImage = new Icon(iconFile);
        try {
          // The count is read before Add, so it is the new image's position. With seven built-in
          // images, the first external icon gets index 7.
          index = m_stdImageList.Images.Count;
          // A copy scaled to the list's ImageSize is added, so the original can be disposed.
          m_stdImageList.Images.Add(new Icon(iconImage, m_stdImageList.ImageSize));
        }
        finally {
          if (iconImage != null) {
            iconImage.Dispose();
          }
        }

        m_externalIcons.Add(new IconData(iconFile, index));
      }
      catch (ArgumentException) {
        return -1;
      }
      return index;
    }
  }
}
