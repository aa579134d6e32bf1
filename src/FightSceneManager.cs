/*
 * Runs one rock-paper-scissors duel between two monsters. Make parses the server's setup message,
 * picks the field backdrop, decides which side is the local player, and loads both monster models
 * under the attacker and defender anchors. Make also finds the GameSceneManager that later calls
 * rely on, so it must run first. A button click sends the chosen hand to the server and hides the
 * buttons; GetFightType passes the reply to ShowFightResult, which stores the outcome and starts
 * both characters' Fight. JudgmentUI shows a result panel, and two seconds later MoveGameScene
 * restores the anchors, destroys the models and reports the outcome to the game scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightSceneManager : MonoBehaviour
{

	public UILabel myHpLabel;
	public UILabel enemyHpLabel;
	public GameObject myCharacter;
	public GameObject enemyCharacter;

	/// <summary>
	/// Last hand chosen by the local player: 1 for rock, 2 for scissors and 3 for paper, as set by
	/// the click handlers.
	/// </summary>
	int fightType;

	public GameObject attacker;
	public GameObject attacker_model;
	public GameObject attack;

	public GameObject defender;
	public GameObject defender_model;
	public GameObject defend;

	public int attackMonsterNo;
	public int attackMonsterGrade;

	public int defenMonsterNo;
	public int defenMonsterGrade;

	public int fieldType;

	/// <summary>
	/// Outcome from the local player's view: M is a win, E a loss and D a draw. ShowFightResult
	/// sets it, and JudgmentUI and MoveGameScene read it.
	/// </summary>
	public string Winner;

	public GameObject Fire;
	public GameObject Water;
	public GameObject Earth;
	public GameObject Wind;

	public GameObject GSM;
	public GameSceneManager gameSceneManager;

	/// <summary>
	/// Local positions of the two anchors, saved in Make so that MoveGameScene can put them back
	/// after the fight has moved them.
	/// </summary>
	public Vector3 preAttackPos;
	public Vector3 preDefenPos;

	public GameObject WinUI;
	public GameObject LoseUI;
	public GameObject DrawUI;

	public AnimationManager AniCon;

	public List<GameObject> buttons = new List<GameObject>();

	float moveSpeed = 10.0f;

	/// <summary>
	/// True while the hand buttons are shown; Make shows them again only when a previous choice has
	/// hidden them.
	/// </summary>
	public  bool buttonOn = true;

	void Start()
	{
		AniCon =  FindObjectOfType<AnimationManager>();
	}

	
	void ShowButtons(){
		for( int i = 0 ; i < buttons.Count; i++){
			Debug.Log (buttons.Count);
			buttonOn = true;
			buttons[i].SetActive (true);
		}

	}

	void HideButtons(){
		for( int i = 0 ; i < buttons.Count; i++){
			Debug.Log (buttons.Count);
			buttons[i].SetActive (false);
			buttonOn = false;
		}

	}




	/// <summary>
	/// 묵찌빠 타입 Set
	/// </summary>
	/// <param name="fightType">묵 2 찌 3 빠</param>
	void SetFightType( int fightType ) {


		// Payload for the fight_type event: the hand as a string and the selected card, with any
		// card value of zero or below sent as 0.
		Dictionary<string,object> data = new Dictionary<string, object> ();
		
		data.Add ("fightType", fightType.ToString());
		data.Add ("card", Singleton<GameManager> .Instance.SelCard > 0 ? Singleton<GameManager> .Instance.SelCard : 0  );
		
		Debug.Log ("111111111111111111");
		
		var json = JsonManager.Write (data);


		
		Debug.Log ("22222222222222222222"+json);
		
		Singleton<NetworkManager>.Instance.Emit("fight_type",json);
		
		// The buttons are hidden after sending, so only one hand goes out per round until Make
		// shows them again.
		HideButtons ();

	}

	/// <summary>
	/// 묵찌빠 타입 Get
	/// </summary>
	/// <param name="message">{ 상대방 타입 }</param>
	public void GetFightType( string message ) {
		
		var json = JsonManager.Read (message);
		// The result is read from the first element of the args array; a message whose args is not
		// a dictionary array is ignored.
		var args = json ["args"] as Dictionary<string, object> [];
		Debug.Log ("33333333333333333333333333");
		
		if (args != null) {
			Debug.Log ("444444444444444444444444");
			ShowFightResult (args);
		}
	}

	/// <summary>
	/// 묵찌빠 타입 결과
	/// </summary>
	void ShowFightResult( Dictionary<string, object> [] args) {
		Debug.Log ("드러왔니?");
		
		Winner = args [0] ["winner"].ToString ();
		
		var mapinfo = args [0] ["mapinfo"] as Dictionary<string, object>;
		
		if (mapinfo != null) {
			// Field state carried in the result is handed to the game scene before the fight
			// animations start.
			gameSceneManager.SetFieldInfo (mapinfo);
		}
	

		// Each character's StateManager gets its own label, M if that side won. The attacker
		// belongs to the turn player, so when the local user is on turn the attacker takes the
		// server's label directly; otherwise the labels swap. Example: Winner E with the local
		// user on turn gives the attacker E and the defender M.
		switch ( Winner ) {
		case "M":
			if( gameSceneManager.turn_nickname.CompareTo( SecurityPlayerPrefs.GetString("user_nick", string.Empty) ) == 0 ) {
				attacker.transform.GetComponentInChildren<StateManager>().Winner = "M";
				defender.transform.GetComponentInChildren<StateManager>().Winner = "E";

			}else{
				attacker.transform.GetComponentInChildren<StateManager>().Winner = "E";
				defender.transform.GetComponentInChildren<StateManager>().Winner = "M";
			}
			break;
		case "E":
			if( gameSceneManager.turn_nickname.CompareTo( SecurityPlayerPrefs.GetString("user_nick", string.Empty) ) == 0 ) {
				defender.transform.GetComponentInChildren<StateManager>().Winner = "M";
				attacker.transform.GetComponentInChildren<StateManager>().Winner = "E";
			}else{
				defender.transform.GetComponentInChildren<StateManager>().Winner = "E";
				attacker.transform.GetComponentInChildren<StateManager>().Winner = "M";
			}
			break;
		case "D":
			attacker.transform.GetComponentInChildren<StateManager>().Winner = "D";
			defender.transform.GetComponentInChildren<StateManager>().Winner = "D";
			break;
		}



		// Both sides start their fight routine only after both labels are set.
		defender.transform.GetComponentInChildren<StateManager>().Fight();
		attacker.transform.GetComponentInChildren<StateManager>().Fight ();
		


	
	}


	/// <summary>
	/// 무찌빠 수 묵 선택
	/// </summary>
	public void OnClickRock () {
		fightType = 1;
		Debug.Log ("묵");
		SetFightType (fightType);
	}

	/// <summary>
	/// 무찌빠 수 찌 선택
	/// </summary>
	public void OnClickScissors () {
		fightType = 2;
		Debug.Log ("찌");
		SetFightType (fightType);
	}

	/// <summary>
	/// 무찌빠 수 빠 선택
	/// </summary>
	public void OnClickPaper () {
		fightType = 3;
		Debug.Log ("빠");
		SetFightType (fightType);
	}

	public void Fight(){
		Debug.Log ("싸우자");

	}

	public void Exit(){
		Debug.Log ("나가자");
		StopAllCoroutines();
	}

	/// <summary>
	/// 몬스터 UI 만들기
	/// </summary>
	public void Make(string message){

		if( !buttonOn ){ //버튼 활성화 유무
			ShowButtons ();
		}

		var json = JsonManager.Read (message);
		var args = json ["args"] as Dictionary<string, object> [];

		// ShowFightResult and MoveGameScene use this reference, so Make has to run before them.
		gameSceneManager = FindObjectOfType<GameSceneManager> ();

		fieldType = Singleton <GameManager> .Instance.StringToInteger(args [0] ["type"].ToString ()); //배경을 위한 필드 정보


		Water.SetActive (false); //앞 싸움의 배경은 끈다
		Fire.SetActive (false);
		Earth.SetActive (false);
		Wind.SetActive (false);

		// A fieldType outside 1 to 4 leaves all four backdrops hidden.
		switch (fieldType) { //필드 배경별 덮어씌우기 
		case 1:
			Water.SetActive (true);
			break;
		case 2:
			Fire.SetActive (true);
			break;
		case 3:
			Earth.SetActive (true);
			break;
		case 4:
			Wind.SetActive (true);
			break;
		}


		// When the turn belongs to someone else, the local monster defends and the opponent
		// attacks. The server's my and enemy fields are mapped to the two sides to match.
		if ( gameSceneManager.turn_nickname.CompareTo( SecurityPlayerPrefs.GetString("user_nick", string.Empty) ) != 0 ) { // 누구땅 인가 
			Debug.Log ("여긴 내땅");
			defenMonsterNo = Singleton <GameManager> .Instance.StringToInteger(args [0] ["my"].ToString ());
			defenMonsterGrade = Singleton <GameManager> .Instance.StringToInteger(args [0] ["myGrade"].ToString ());
			defender .transform.GetComponent<StateManager>().type = Singleton <GameManager> .Instance.StringToInteger(args [0] ["myType"].ToString ());
			attacker.transform.GetComponent<StateManager>().type = Singleton <GameManager> .Instance.StringToInteger(args [0] ["enemyType"].ToString ());


			attackMonsterNo = Singleton <GameManager> .Instance.StringToInteger(args [0] ["enemy"].ToString ());
			attackMonsterGrade = Singleton <GameManager> .Instance.StringToInteger(args [0] ["enemyGrade"].ToString ());

		}else{
			Debug.Log ( Singleton <GameManager>.Instance.owner.CompareTo( SecurityPlayerPrefs.GetString("user_nick", string.Empty) ) );
			Debug.Log ( Singleton <GameManager>.Instance.owner );
			Debug.Log ("여긴 누구땅");
			attackMonsterNo = Singleton <GameManager> .Instance.StringToInteger(args [0] ["my"].ToString ());
			attackMonsterGrade = Singleton <GameManager> .Instance.StringToInteger(args [0] ["myGrade"].ToString ());

			attacker .GetComponent<StateManager> ().type = Singleton <GameManager> .Instance.StringToInteger(args [0] ["myType"].ToString ());
			defender.transform.GetComponent<StateManager>().type 
			= Singleton <GameManager> .Instance.StringToInteger(args [0] ["enemyType"].ToString ());



			defenMonsterNo = Singleton <GameManager> .Instance.StringToInteger(args [0] ["enemy"].ToString ());
			defenMonsterGrade = Singleton <GameManager> .Instance.StringToInteger(args [0] ["enemyGrade"].ToString ());

		}



		// Grades 2 and 4 use the model of the grade below, and other grades are used as they are.
		// Example: monster 12 at grade 4 loads MonsterModel/12/12_3.
		if (attackMonsterGrade == 2 || attackMonsterGrade == 4) {
			attackMonsterGrade = attackMonsterGrade - 1;
		}
		if (defenMonsterGrade == 2 || defenMonsterGrade == 4) {
			defenMonsterGrade = defenMonsterGrade - 1;
		}

		Debug.Log (attackMonsterGrade + "," + defenMonsterGrade);

		// Each model instance sits at its anchor's origin. Each anchor's position is saved before
		// LookAt turns it toward the other side.
		attacker_model = Resources.Load("MonsterModel/"+attackMonsterNo+"/"+attackMonsterNo+"_"+attackMonsterGrade) as GameObject;
		attack = Instantiate (attacker_model, Vector3.zero, Quaternion.identity) as GameObject;
		attack.transform.parent = attacker.transform;
		attack.transform.localPosition = Vector3.zero;

		preAttackPos = attacker.transform.localPosition;

		attacker.transform.LookAt(defender.transform.position);

		defender_model = Resources.Load("MonsterModel/"+defenMonsterNo+"/"+defenMonsterNo+ "_" + defenMonsterGrade) as GameObject;
		defend = Instantiate (defender_model, Vector3.zero, Quaternion.identity) as GameObject;
		defend.transform.parent = defender.transform;
		defend.transform.localPosition = Vector3.zero;
		defend.transform.localRotation = Quaternion.identity;

		preDefenPos = defender.transform.localPosition;

		defender.transform.LookAt(attacker.transform.position);
	}


   	public void JudgmentUI() {

		// Only one result panel is turned on; MoveGameScene turns all three off again.
		switch (Winner) {
		case "M":
			WinUI.SetActive(true);
			break;
		case "E":
			LoseUI.SetActive(true);
			break;
		case "D":
			DrawUI.SetActive(true);
			break;

		}

		// MoveGameScene runs by name after two seconds, so the panel stays visible for that time.
		Invoke("MoveGameScene",2.0f);

	}

	private void MoveGameScene () {
		

		WinUI.SetActive(false);
		LoseUI.SetActive(false);
		DrawUI.SetActive(false);
		
		// The anchors return to their saved positions and lose the LookAt rotation, so the next
		// Make starts from the same pose.
		attacker.transform.localPosition = preAttackPos;
		defender.transform.localPosition = preDefenPos;

		attacker.transform.localRotation = Quaternion.identity;
		defender.transform.localRotation = Quaternion.identity;

		// The models are detached and then destroyed; the next Make creates fresh instances.
		attack.transform.parent = null;
		defend.transform.parent = null;

		Destroy(attack);
		Destroy(defend);

		// The game scene is told the outcome only after this scene has been reset. If no
		// GameSceneManager was found, nothing is reported.
		switch (Winner) {
		case "M":
			if( gameSceneManager != null ) {
				gameSceneManager.Win();
			}
			break;
		case "E":
			if( gameSceneManager != null ) {
				gameSceneManager.Lose();
			}
			break;
		case "D":
			if( gameSceneManager != null ) {
				Debug.Log ("이것도??");
				gameSceneManager.Draw ();
			}
			break;
		}
	} 


}
