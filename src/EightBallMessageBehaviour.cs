/*
 * Each time the linked throwable raises onCarry, broadcasts a DisplayLine message with a random
 * answer from the table and two fixed strings.
 */
using UnityEngine;

public class EightBallMessageBehaviour : MonoBehaviour {
	public ThrowableBehaviour throwable;
	string[] dialogTable = new string[20]{
			"It is certain", 
			"It is decidedly so", 
			"Without a doubt",
			"Yes definitely", 
			"You may rely on it", 
			"As I see it, yes",
			"Most likely", 
			"Outlook good", 
			"Yes", 
			"Signs point to yes",
			"Reply hazy try again", 
			"Ask again later", 
			"Better not tell you now",
			"Cannot predict now", 
			"Concentrate and ask again", 
			"Don't count on it",
			"My reply is no",
			"My sources say no", 
			"Outlook not so good", 
			"Very doubtful"	
			};
	// Use this for initialization
	void Start () {
		throwable.onCarry += SendDialog;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void SendDialog () {
		// The int overload of Random.Range excludes the upper bound, so indices run from 0 to 19.
		MessageSystem.Broadcast<string, string, string>("DisplayLine", dialogTable[Random.Range(0, dialogTable.Length)], "eightballDialog", "eightball");
	//display random dialog line
	
	}
}
