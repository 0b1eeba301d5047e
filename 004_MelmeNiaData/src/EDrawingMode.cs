/*
 * Two enums: drawing modes and categories of drawn objects.
 */
namespace MelmeNia.Data
{
  public enum EDrawMode
  {
    eView,
    eViewFast,
    eImage,
    eTexture
  }

  public enum EDrawObjType
  {
    eBase,
    eSnap,
    eImage,
    eLibraryItem
  }
}
