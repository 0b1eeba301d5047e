namespace MelmeNia.Data
{
  public static class CMelmeNiaResources
  {
    // SerializationInfo entry of a floor vertex's data.
    public const string def_sEntryCFloorVertexBuffer = "CFloorVertexBuffer";
  }
}
