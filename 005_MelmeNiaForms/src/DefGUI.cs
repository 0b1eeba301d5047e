namespace MelmeNia.Forms
{
	/// <summary>
	/// Names of the GUI settings values that ObjectBrowserForm keeps in its own group.
	/// </summary>
	public static class DefGUI
	{
		public const string def_sPrefsKeyObject3DFolder = "Object3DFolder";
		public const string def_sPrefsKeyObject3DLighting = "Object3DLighting";
		public const string def_sPrefsKeyObject3DBackgroundColor = "Object3DBackgroundColor";
		public const string def_sPrefsKeyObject3DSplitterPos = "Object3DSplitterPos";
		public const string def_sPrefsKeyObject3DViewMode = "Object3DViewMode";
	}
}
