/*
 * Lists centering axes: both, vertical only, or horizontal only.
 */
namespace MelmeNia.Data
{
  public enum ECenterMode
  {
    eBoth,
    eVertically,
    eHorizontally
  }
}
