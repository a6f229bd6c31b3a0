/*
 * Collects the layer names used by the game and resolves each one to its layer index with
 * LayerMask.NameToLayer on every read.
 */
using UnityEngine;

public class LayerManager
{
	/// <summary>
	/// Layer 0 is Unity's built-in Default layer, so this index needs no name lookup.
	/// </summary>
	public const int LAYER_DEFAULT_INDEX = 0;
		
	/// <summary>
	/// These names are mutable statics, and the index properties read them on each call, so
	/// reassigning a name changes the index returned.
	/// </summary>
	public static string LAYER_HUMAN_NAME         = "Human";		
	public static string LAYER_OBSTACLE_NAME      = "Obstacle";		
	public static string LAYER_ZOMBIE_NAME        = "Zombie";
	public static string LAYER_UI_NAME            = "UI";
	public static string LAYER_2DUI_NAME          = "2D UI";
	public static string LAYER_SPECTATOR_NAME     = "Spectator";
	public static string LAYER_UIALERTVIEW_NAME   = "UIAlertView";
	public static string LAYER_UIALERTVIEW3D_NAME   = "UIAlertView3D";
	public static string LAYER_UILOADINGINDICATOR_NAME   = "UILoadingIndicator";
	/// <summary>
	/// Format template whose {0} slot is filled through string.Format. No index property is derived
	/// from it here.
	/// </summary>
	public static string TUTORIAL_LAYER_TEMPLATE  = "UITutorial{0}";
	
	/// <summary>
	/// NameToLayer returns -1 when the project defines no layer with this name. The same holds for
	/// every index property below.
	/// </summary>
	public static int LAYER_HUMAN_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_HUMAN_NAME );
		}
	}
	
	public static int LAYER_OBSTACLE_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_OBSTACLE_NAME );
		}
	}
	
	public static int LAYER_ZOMBIE_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_ZOMBIE_NAME );
		}
	}
	
	public static int LAYER_UI_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_UI_NAME );
		}
	}
	
	public static int LAYER_2DUI_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_2DUI_NAME );
		}
	}
		
	public static int LAYER_SPECTATOR_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_SPECTATOR_NAME );
		}
	}
	
	public static int LAYER_UIALERTVIEW_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_UIALERTVIEW_NAME );
		}
	}
	
	public static int LAYER_UIALERTVIEW3D_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_UIALERTVIEW3D_NAME );
		}
	}
	
	public static int LAYER_UILOADINGINDICATOR_INDEX
	{
		get
		{
			return LayerMask.NameToLayer( LAYER_UILOADINGINDICATOR_NAME );
		}
	}
}
