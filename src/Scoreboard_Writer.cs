/*
 * Shows a kills and deaths table while Tab is held. Pressing Tab enables the four UI elements and
 * rebuilds their text once from the Client's scoreboard, and releasing Tab hides them again, so
 * the values do not refresh while it is held.
 */
using UnityEngine;

using UnityEngine.UI;

public class Scoreboard_Writer : MonoBehaviour {

private Client client;

	public Text names;
	public Text kills;
	public Text deaths;
	public Image background;
	
	// Use this for initialization
	void Start () {
		names = GameObject.Find("Names").GetComponent<Text>();
		kills = GameObject.Find("Kills").GetComponent<Text>();
		deaths = GameObject.Find("Deaths").GetComponent<Text>();
		background = GameObject.Find("Background").GetComponent<Image>();
		Disable();
		
		client = GameObject.Find("Network").GetComponent<Client>();
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Tab)){
			Enable();
			UpdateBoard();
		}
		else if(Input.GetKeyUp(KeyCode.Tab)){
			Disable();
		}
	}
	
	void Disable(){
		names.enabled = false;
		kills.enabled = false;
		deaths.enabled = false;
		background.enabled = false;
	}
	
	void Enable(){
		names.enabled = true;
		kills.enabled = true;
		deaths.enabled = true;
		background.enabled = true;
	}
	
	void UpdateBoard(){
		
		ClearBoard();
		
		int count = 0;
		// scoreboard and names are walked in step by count; element 1 is kills and element 2 is
		// deaths.
		foreach (int[] player in client.scoreboard){
			
			// The local player's row is made bold with rich-text tags.
			if(client.names[count].Equals(client.GetName())){
				names.text  = names.text + '\n' + "<b>" + client.names[count] + "</b>";
			
				kills.text  = kills.text + '\n' + "<b>" +  player[1] + "</b>";
				deaths.text = deaths.text + '\n' + "<b>" + player[2] + "</b>";
			}else{
				names.text  = names.text + '\n' + client.names[count];
			
				kills.text  = kills.text + '\n' +  player[1];
				deaths.text = deaths.text + '\n' + player[2];
				}

			count++;
		}
	}
	
	void ClearBoard(){
		// Each header ends in a newline and each row starts with one, which leaves a blank line
		// under the header.
		names.text =  "Name" + '\n';
		kills.text =  "Kills" + '\n';
		deaths.text = "Deaths" + '\n';
	}
}
