namespace MelmeNia.Data
{
	/// <summary>
	/// The four layers of every plane of a room document, in drawing order.
	/// </summary>
	public enum ERoomDocLayerType
	{
		eTilesLayer,
		eClippingLayer,
		eObjectsLayer,
		eDimensionsLayer,
		eNotRoomDocLayer
	}
}
