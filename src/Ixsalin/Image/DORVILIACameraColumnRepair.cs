namespace Ixsalin.Image
{
  /// <summary>
  /// DORVILIACameraColumnRepair implementation.
  /// </summary>
  public class DORVILIACameraColumnRepair
  {
  }
}
