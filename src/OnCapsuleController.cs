/*
 * Handles left clicks on the capsule while help mode is off. With showMenu set, it shows a popup
 * asking whether to go back to the institute; otherwise it activates the zoom zone. Before the
 * popup opens, a Spy MissionFinish handler is added to OnMissionComplete, so leaving by OK counts
 * as finishing the mission. Cancel clears showMenu.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnCapsuleController : Singleton<OnCapsuleController>, IPointerClickHandler {

	public bool showMenu;
	public ZoomZone zoomZone;


	public void OnPointerClick (PointerEventData eventData)
	{
		if(eventData.button == PointerEventData.InputButton.Left && !Helpview.inst.HelpMode)
		{
			if (showMenu)
			{
				PopUpMenuStructure popUp = new PopUpMenuStructure();
				popUp.CancelAction = DisableShowMenu;
				MissionManager.inst.OnMissionComplete += () =>
				{
					Spy.Inform(Spy.Act.MissionFinish, MissionManager.inst.currentMission.Name, MissionManager.inst.currentMission.timeAgo.ToString());
				};
				popUp.OkAction = MissionManager.inst.ExitToMenu;
				popUp.OnCancelBtnText = "Продолжить сбор образцов";
				popUp.OnOkBtnText = "Вернуться в институт";
				InGamePopUp.inst.ShowPopUp(popUp);
			} else
				zoomZone.ActivateZoomZone ();
		}
	}

	public void DisableShowMenu() {
		showMenu = false;
	}
}
