using UnityEngine;

/// <summary>
/// The world map's tournament choice, beside the match select in the WorldMap scene: a button per
/// tournament with its name and the player's best rank there. The first tournament is open, and
/// each later one once the one before it has a best rank of BEST_RANK_TO_UNLOCK_NEXT_TOURNAMENT or
/// better; one that requires a ticket also needs the ticket bought.
/// </summary>
public class WorldMapScreen : MonoBehaviour
{
	/// <summary>
	/// Set by the match select's tournament button when no run is in progress, so the WorldMap
	/// scene it loads opens the choice.
	/// </summary>
	public static bool isChoosingTournament;

	[SerializeField] private UIGrid tournamentsGrid;
	[SerializeField] private GameObject tournamentItemPrefab;
	[SerializeField] private BaseUIKeyController ui_closeButton;

	public void Show()
	{
		isChoosingTournament = false;
		gameObject.SetActive(true);

		BaseUIKeyController firstButton = null;
		BaseUIKeyController previousButton = null;
		for (int i = 0; i < TournamentProgression.tournaments.Length; i++)
		{
			TournamentItem item = NGUITools.AddChild(tournamentsGrid.gameObject, tournamentItemPrefab).GetComponent<TournamentItem>();
			item.id = i.ToString();
			item.name = ((Tournaments)i).ToString();
			item.SetText(TournamentProgression.tournaments[i].name);
			// 11 is the best rank of a tournament never placed in.
			int bestRank = UserData.tournamentProgression.bestRank[i];
			item.SetDescription(bestRank <= 10 ? "Best rank: " + bestRank : "Best rank: -");

			item.GetComponent<UIButtonMessage>().target = gameObject;
			item.GetComponent<UIButtonMessage>().passedValue = item.id;

			// The buttons are linked top to bottom for keys and gamepad.
			BaseUIKeyController button = item.GetComponent<BaseUIKeyController>();
			if (previousButton != null)
			{
				previousButton.downController = button;
				button.upController = previousButton;
			}
			else
			{
				firstButton = button;
			}
			previousButton = button;
		}
		tournamentsGrid.Reposition();

		PanelsKeyController.ActivePanel(AppConfig.PANEL_WORLD_MAP_SCREEN, firstButton, ui_closeButton);
	}

	public void OnClickClose(Object sender = null)
	{
		gameObject.SetActive(false);
		PanelsKeyController.RemovePanel(AppConfig.PANEL_WORLD_MAP_SCREEN);
	}

	private static bool IsUnlocked(int p_index)
	{
		return p_index == 0 || UserData.tournamentProgression.bestRank[p_index - 1] <= TournamentProgression.BEST_RANK_TO_UNLOCK_NEXT_TOURNAMENT;
	}

	/// <summary>
	/// The tickets are "ticket_" and the tournament's number: the 4th, 7th and 9th tournaments.
	/// </summary>
	private static bool HasTicket(string p_ticket)
	{
		return (p_ticket == BillingController.STORE_TICKET_4 && UserData.firstTicketPurchased)
			|| (p_ticket == BillingController.STORE_TICKET_7 && UserData.secondTicketPurchased)
			|| (p_ticket == BillingController.STORE_TICKET_9 && UserData.thirdTicketPurchased);
	}

	/// <summary>
	/// A locked tournament is refused. One that needs a ticket not yet bought asks the store for it.
	/// Otherwise its run starts at its first regular opponent and the tournament screen opens.
	/// </summary>
	public void OnSelectTournament(Object sender)
	{
		int index = int.Parse(((UIButtonMessage)sender).passedValue);
		if (!IsUnlocked(index))
		{
			AudioController.Play("ui_negative");
			return;
		}

		string ticket = "ticket_" + (index + 1);
		if (TournamentProgression.tournaments[index].requiresTicket && !HasTicket(ticket))
		{
			BillingController.Instance.PurchaseItem(ticket);
			return;
		}

		TournamentProgression progression = UserData.tournamentProgression;
		progression.currentTournament = (Tournaments)index;
		progression.currentTournamentState = -1;
		progression.CheckCurrentTournamentStateIndex();
		if (progression.highestTournament < progression.currentTournament)
		{
			progression.highestTournament = progression.currentTournament;
		}
		DataManager.SaveUserData();

		ScreenBase.current.ChangeScreen(GameConfig.SCREEN_TOURNAMENT);
	}
}
