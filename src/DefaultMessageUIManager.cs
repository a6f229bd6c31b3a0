/*
 * Queues plain-text banner messages for the game screen; the base class shows them one at a time
 * through the serialized animator controller.
 */
using UnityEngine;

/// <summary>
/// Plain text banner of the game screen.
/// </summary>
public class DefaultMessageUIManager : BaseMessageUIManager
{
	[SerializeField]
	protected DefaultMessageUIAnimatorController messageUIAnimatorController;

	private static DefaultMessageUIManager instance = null;

	public static DefaultMessageUIManager Instance
	{
		get
		{
			// While no manager exists under Root, every access searches again.
			if (instance == null)
			{
				instance = FindInstance<DefaultMessageUIManager>();
			}
			return instance;
		}
	}

	protected override BaseAchievmentUIAnimatorController MessageUIAnimatorController
	{
		get
		{
			return messageUIAnimatorController;
		}
	}

	public void ShowMessage(string message)
	{
		AddMessage(message);
	}
}
