namespace Ixsalin.Image
{
  /// <summary>
  /// DORVILIACameraHotPixels implementation.
  /// </summary>
  public class DORVILIACameraHotPixels
  {
  }
}
