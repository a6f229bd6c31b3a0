using System;

/// <summary>
/// Serializable. Unset DateTime fields hold DateTime.MinValue.
/// </summary>
[Serializable]
public struct PackOfferState {
	public EOfferState state;
	//waiting
	public DateTime StartWaitingTime;
	//wait show
	public DateTime StartShowTime;
	//wait repeat
	public DateTime StartWaitingRepeatTime;
	public int CounterBeforeStart;
}
