/*
 * Runs a Unity game scene's global state: which GUI panel group is visible, the time scale used
 * for pausing, the coin balance kept in PlayerPrefs, level stars and scene reloads. Awake reads
 * the saved balance, shows the loading panel and registers OnAdsLoaded with GBNHZinit. That
 * callback runs Init, which opens either the Game or the Tutorial state and initializes the child
 * ShopController. Every state change goes through SetGameState, which switches panels and chooses
 * between the main camera and the other camera. Restart, next level and menu buttons set
 * Time.timeScale back to 1 before loading, because that value is global and survives a scene load.
 */
using UnityEngine;
using System.Collections;
using LANRIDOR;
using UnityEngine.UI;
using System;
using VoxelEngine;

namespace LANRIDOR {
    /// <summary>
    /// Управляет глобальным состоянием игры
    /// </summary>
    public class GameManager: MonoBehaviour{
        /// <summary>
        /// Each value is matched against Panel.state; SetGameState shows only the panels whose
        /// state equals the current one, so a state with no Panel entry hides every panel.
        /// </summary>
        public enum GameState {                 //перечисление состояний
            Game,
            Pause,
            Shop,
            Win,
            Lose,
            Map,
            Tutorial
        }
        /// <summary>
        /// Static instance
        /// </summary>
        private static GameManager instance;
        /// <summary>
        /// Filled from GBNHZinit.cloudAdsId by Awake or by balanceSheetId; while no GBNHZinit is
        /// found it stays null, and each later access searches again.
        /// </summary>
        private static string balanceSheet;

        [SerializeField]
        public GameState state;           //текущее состояние
        
        /// <summary>
        /// Перечисление всех состояний (добавлял отдельные объекты панелей
        /// и прописывал "жестко", однако, посмотрят таким образом теперь проще,
        /// да и потом легко расширяемо)
        /// </summary>
        [Serializable]
        public class Panel {
            /// <summary>
            /// OnValidate overwrites this from state, so Inspector entries are labelled by their
            /// state.
            /// </summary>
            [HideInInspector]
            public string name;
            [SerializeField]
            public GameState state;
            [SerializeField]
            public GameObject[] gameObjects;
            [SerializeField]
            public Vector2 initialSize;
            /// <summary>
            /// When false, SetGameState turns off the main camera and shows otherCamera plus the
            /// background image while this panel is open.
            /// </summary>
            public bool useMainCam=true;
        }
        /// <summary>
        /// Панели GUI
        /// </summary>
        public Panel[] panels;

        /// <summary>
        /// Paid out by Reward when it gets no argument or a negative one.
        /// </summary>
        public int standartReward = 100;
        public int paidVersionStartMoney = 10000;

        /// <summary>
        /// Текущая панель
        /// </summary>
        protected Panel currentPanel;
		
		[Header("Game Parameters")]										//заголовок секции в Эдиторе
		[SerializeField]
		public int ScoresOnCurrentLevel;
        /// <summary>
        /// Balance mirrored into the PlayerPrefs key "scores" by Win, Buy and AddMoney, and shown
        /// through UIController.SetMoney by Buy and AddMoney.
        /// </summary>
        public int scores;												//текущее число монет в игре
        public int crystals;
        public int xp;                                                  // current player experience

		[Header("GUI")]													//заголовок секции в Эдиторе
		public GameObject[] starsEnabled;								//панель, разворачивающаяся при победе на уровне, содержит активные звездочки						
		public GameObject[] starsDisabled;								//панель, скрывающаяся при победе на уровне, содержит неактивные звездочки					
		public GameObject noMoneyPanel;
        public GameObject loadingPanel;

        public Text infoText;
        /// <summary>
        /// Kept so ShowInfo can stop a running fade before starting a new message.
        /// </summary>
        private Coroutine infoCoroutine;

        public Text textScores;

        [Header("Main Camera")]											//заголовок секции в Эдиторе
		public Camera cameraMain;
		public Camera otherCamera;
        public RawImage backgroundCamImage;
        /// <summary>
        /// Replaced in Awake by a screen-sized texture with a 16-bit depth buffer; it holds the
        /// frozen main view behind panels that don't use the main camera.
        /// </summary>
        public RenderTexture mainScreenRenderTexture;
        public Texture2D tempTexture2D;
        public AudioListener cameraAudioListener;

        [Header("Sounds")]
		public AudioSource soundEffects;								
		public AudioSource music;										//музыка

        public Transform mapMarksContainer;                             //отметки на карте
        /// <summary>
        /// Set in Awake for any scene other than index 0 if "tutorialShown" is still 0; Init reads
        /// it to choose the Tutorial state.
        /// </summary>
        private bool tutorial;
        public Text levelReward;

        private Coroutine delayedLose;

        private int unusedValue=0;

        /// <summary>
        /// Finds the scene's GameManager on first use and caches it; returns null while none
        /// exists.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameManager>();
                }
                return instance;
            }
        }

        public static string balanceSheetId
        {
            get
            {
                if (balanceSheet == null)
                {
                    GBNHZinit init = FindObjectOfType<GBNHZinit>();
                    if (init != null) {
                        balanceSheet = init.cloudAdsId;
                    }
                    
                }
                return balanceSheet;
            }
        }

        /// <summary>
        /// Обновляем названия панелей в Инспекторе
        /// </summary>
        void OnValidate(){
			if (panels != null)
				foreach(var p in panels)
					p.name = p.state.ToString();
		}
		
		public void OpenGameURL(string sURL){
			Application.OpenURL(sURL);
		}

        /// <summary>
        /// Called before every restart; the MakeChildAbility reset is skipped when the player lacks
        /// that ability.
        /// </summary>
        public void ResetProgress()
        {
            MissionManager.Instance.Restart();
            MakeChildAbility mch = Player.Instance.GetAbility<MakeChildAbility>();
            if (mch != null)
            {
                mch.Restart();
            }
        }

        private void Start()
        {
            // StartDelayedRestart sets this flag before reloading, so the fresh scene calls
            // Show("win") once and then clears the flag so later loads skip it.
            if (PlayerPrefs.GetInt("needToShowAds")!= 0) {
                GBNHZshow.Instance.Show("win");
                PlayerPrefs.SetInt("needToShowAds", 0);
            }
        }
        public void ButtonRestart(){
            // Stops any pending delayed restart so it can't trigger a second reload.
            if (delayedLose != null)
            {
                StopCoroutine(delayedLose);
            }
            ResetProgress();
            Time.timeScale = 1.0f;
            Application.LoadLevel("Game");
		}

        /// <summary>
        /// Outside mission mode, defers the "win" show to the reloaded scene through the flag that
        /// Start reads.
        /// </summary>
        public void StartDelayedRestart()
        {
            if (!MissionManager.Instance.missionMode)
            {
                PlayerPrefs.SetInt("needToShowAds", 1);
            }
            ButtonRestart();
        }
		/// <summary>
		/// Counts five seconds of real time, so the wait still ends while Time.timeScale is 0.
		/// </summary>
		IEnumerator DelayedLoseRestart()
        {
            if (!MissionManager.Instance.missionMode)
            {
                GBNHZshow.Instance.Show("win");
            }
            float t=Time.realtimeSinceStartup;
			while(t + 5 > Time.realtimeSinceStartup)
			{
				yield return 0;
			}
			ButtonRestart();
		}
		public void ButtonNextLevel(){
			print("<color=yellow><b>Уровень "+(PlayerPrefs.GetInt("currentLevel")+1).ToString()+" загружен</b></color>");
			Time.timeScale=1.0f;
			// выбор следующего уровня
			if (PlayerPrefs.GetInt("currentLevel")<PlayerPrefs.GetInt("levelMax")){
				PlayerPrefs.SetInt("currentLevel",PlayerPrefs.GetInt("currentLevel")+1);}
			Application.LoadLevel("Game");
		}
		
		public void SoundPlay(string s){
			// Looks the object up by name; if no active object has that name, Find returns null
			// and this call throws.
			GameObject.Find (s).GetComponent<AudioSource> ().Play ();
		}
		public void ButtonMainMenu(){
			Time.timeScale=1.0f;
            Application.LoadLevel("Menu"); 
		}
		
		/// <summary>
		/// Pause, Shop and Map all freeze game time with timeScale 0 and return to the Game state
		/// at scale 1 when closed.
		/// </summary>
		public void ButtonPause(bool pauseOn){
			if(pauseOn){
				Time.timeScale=0f;
				SetGameState(GameState.Pause);
				if (!MissionManager.Instance.missionMode)
                {
                    GBNHZshow.Instance.Show("pause");
                }

            }
			else {
				Time.timeScale=1.0f;
				SetGameState(GameState.Game);
			}
		}
		public void ButtonShop(bool shopOn){
			if(shopOn){
				Time.timeScale=0f;
				SetGameState(GameState.Shop);
			}
			else {
				Time.timeScale=1.0f;
				SetGameState(GameState.Game);
			}
		}
		public void ButtonMap(bool mapOn){
			if(mapOn){
				Time.timeScale=0f;
				SetGameState(GameState.Map);
			}
			else {
				Time.timeScale=1.0f;
				SetGameState(GameState.Game);
			}
		}
		
		public void Win(){
			Time.timeScale=0f;
			int stars = 0;
			// Level score is added to the scores field and the saved total alike.
			scores += ScoresOnCurrentLevel;
			PlayerPrefs.SetInt("scores",scores);
			SetGameState(GameState.Win);
			// Stars come from thresholds: 300 or more gives 3, 200 to 299 gives 2, anything lower
			// gives 1; for example 250 gives 2.
			if (ScoresOnCurrentLevel >= 300) stars = 3;
			else if (ScoresOnCurrentLevel >= 200) stars = 2;
			else stars = 1;
			
			// for stars
			for(int i=0;i<stars;i++){
				starsEnabled[i].SetActive(true);
				starsDisabled[i].SetActive(false);				
			}
			
			for(int i=stars;i<3;i++){
				starsEnabled[i].SetActive(false);
				starsDisabled[i].SetActive(true);				
			}
			//if previous result is worse, overwrite score on level
			if (PlayerPrefs.GetInt("levelStars"+PlayerPrefs.GetInt("currentLevel").ToString()) < stars) {
				PlayerPrefs.SetInt("levelStars"+PlayerPrefs.GetInt("currentLevel").ToString(),stars);
			}
				
		}
		public void Lose(){
			Time.timeScale=0f;
			SetGameState(GameState.Lose);
            // Outside mission mode the "lose" key is shown, inside it the "missiontrigger2" key.
            if (!MissionManager.Instance.missionMode)
            {
                GBNHZshow.Instance.Show("lose");
            }
            else
            {
                GBNHZshow.Instance.Show("missiontrigger2");
            }
		}
		
        /// <summary>
        /// Инициализация
        /// </summary>
		void Awake (){
            if (balanceSheet == null)
            {
                GBNHZinit init=FindObjectOfType<GBNHZinit>();
                if (init != null)
                {
                    balanceSheet = init.cloudAdsId;
                }
            }

            // The scene at index 0 never opens the tutorial.
            if (Application.loadedLevel != 0) {
                tutorial = PlayerPrefs.GetInt("tutorialShown") == 0;
            }

            ScoresOnCurrentLevel = 0;
            scores = PlayerPrefs.GetInt("scores");
            UIController.Instance.SetMoney(scores);

            mainScreenRenderTexture = new RenderTexture(Screen.width, Screen.height, 16);
            loadingPanel.SetActive(true);
            // Init waits for this callback, and the loading panel covers the screen until it runs.
            GBNHZinit.AddOnLoadListener(OnAdsLoaded);
        }

        private void OnAdsLoaded(bool check)
        {
            Init();
            loadingPanel.SetActive(false);
        }

        private void OnDestroy()
        {
            // Removes the static listener so it can't call back into a destroyed object.
            GBNHZinit.RemoveOnLoadListener(OnAdsLoaded);
        }

        private void Init()
        {
            if (CloudHelper.Instance != null) {
            	CloudHelper.Instance.LoadData();
            }
			// Creates the key with 0 on first run so later reads of "scores" have a stored value.
			if (!PlayerPrefs.HasKey("scores")) {
                PlayerPrefs.SetInt("scores", 0);
            }
			if(!tutorial){
				SetGameState(GameState.Game);
			}else{
				Time.timeScale = 0f;
				SetGameState(GameState.Tutorial);
				PlayerPrefs.SetInt("tutorialShown",1);
			}
			// Passing true includes inactive children, so the shop initializes even while its
			// panel is hidden.
			ShopController shopController = GetComponentInChildren<ShopController>(true);
			shopController.Initialize();
        }

		public void ExitTutorial(){
			SetGameState(GameState.Game);
			Time.timeScale = 1f;
		}

		/// <summary>
		/// A price equal to the balance is accepted: 100 coins with price 100 leaves 0; a failed
		/// purchase leaves the balance unchanged and opens noMoneyPanel.
		/// </summary>
		public bool Buy(int price){
			if (scores >= price){
				scores -= price;
				PlayerPrefs.SetInt("scores", scores);
				UIController.Instance.SetMoney(scores);
				return true;
			} else{
				noMoneyPanel.SetActive(true);
				return false;
			}
		}

		/// <summary>
		/// Has no bounds check, so a negative amount lowers the balance, even below zero.
		/// </summary>
		public void AddMoney (int add){
			scores += add;
			PlayerPrefs.SetInt("scores", scores);
			UIController.Instance.SetMoney(scores);
		}

		public void AddMoney(string key){
		}

		/// <summary>
		/// Any negative value means "use standartReward"; 0 pays nothing.
		/// </summary>
		public void Reward(int reward=-1){
			if (reward < 0) {
				reward=standartReward;
			}
			AddMoney (reward);
		}

        /// <summary>
        /// Needs cam.targetTexture to be set; it makes that texture active, renders the camera,
        /// reads its pixels into a new Texture2D and then restores the previous active texture.
        /// </summary>
        Texture2D RTImage(Camera cam)
        {
        	// The Render Texture in RenderTexture.active is the one
        	// that will be read by ReadPixels.
        	var currentRT = RenderTexture.active;
        	RenderTexture.active = cam.targetTexture;

        	// Render the camera's view.
        	cam.Render();

        	// Make a new texture and read the active Render Texture into it.
        	Texture2D image = new Texture2D(cam.targetTexture.width, cam.targetTexture.height);
        	image.ReadPixels(new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
        	image.Apply();

        	// Replace the original active Render Texture.
        	RenderTexture.active = currentRT;
        	return image;
    	}

        /// <summary>
        /// Меняем состояние игры
        /// </summary>
        /// <param name="_state">_state.</param>
        public void SetGameState(GameState _state){
            // The state is stored first because the loops below compare every panel against it.
            state = _state;
			//окрываем нужную панель и закрываем предыдущую
			foreach (var p in panels){					
				foreach (var obj in p.gameObjects){
					if (obj != null){
                        if (p.state == state)
                        {
                            // Cameras are left alone on the first call, while currentPanel is
                            // still null.
                            if (currentPanel!=null){
                                // Only when moving from a main-camera panel to one without it does
                                // the main camera render one frame into mainScreenRenderTexture,
                                // which then stays as the background while the main camera is off.
                                if (currentPanel.useMainCam && !p.useMainCam)
                                {
                                    cameraMain.targetTexture = mainScreenRenderTexture;
                                    tempTexture2D = RTImage(cameraMain);
                                    cameraMain.targetTexture = null;
                                    backgroundCamImage.texture = mainScreenRenderTexture;
                                }
                                
                                cameraMain.gameObject.SetActive(p.useMainCam);
                                otherCamera.gameObject.SetActive(!p.useMainCam);
                                backgroundCamImage.gameObject.SetActive(!p.useMainCam);
                            }
                            currentPanel = p;
                        }
						// Each non-null object is enabled exactly when its panel's state matches,
						// which also closes the previous panel.
						obj.SetActive(p.state == state);
					}					
				}
			}
		}
        
		public void HideAll(float duration)
        {
            StartCoroutine(HideAllCoroutine(duration));
        }
        IEnumerator HideAllCoroutine(float duration)
        {
            // Waits in real time, so it still runs while Time.timeScale is 0.
            float t=Time.realtimeSinceStartup+duration;	
			while(t>Time.realtimeSinceStartup){
				yield return 0;
			}

		}
		
		public void PaidResurrect()
        {
        }
		
		/// <summary>
		/// Needs the player to have a Health ability, because the result of GetAbility is used
		/// without a null check.
		/// </summary>
		public void Resurrect()
        {
            SetGameState(GameState.Game);
			Time.timeScale=1f;
			Health health = Player.Instance.GetAbility<Health>();
			health.Resurrect();
		}
		
		/// <summary>
		/// A new message cancels the running fade, so the newest text always gets its full display
		/// time.
		/// </summary>
		public void ShowInfo(string info)
        {
            if (infoCoroutine != null)
            {
                StopCoroutine(infoCoroutine);
            }
            infoCoroutine=StartCoroutine(ShowInfoCoroutine(info));
        }
		IEnumerator ShowInfoCoroutine(string info)
        {
            infoText.text = info;
			Color color=Color.white;
			infoText.color=color;
			// WaitForSeconds uses scaled time, so this hold does not advance while Time.timeScale
			// is 0.
			yield return new WaitForSeconds(3f);
			float t=Time.realtimeSinceStartup;	
			while(t+1>Time.realtimeSinceStartup && color.a>0f){
        	    // Alpha equals the time left in a one-second real-time window, so it falls from 1
        	    // to 0; the lines after the loop set it to exactly 0.
        	    color.a=t+1-Time.realtimeSinceStartup;
				infoText.color=color;
        	    yield return 0;
        	}
        	color.a=0f;
	        infoText.color=color;
        }
	}
}
