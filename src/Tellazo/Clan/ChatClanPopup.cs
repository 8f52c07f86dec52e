/*
 * Offers three clan friendly-battle sizes. Each button stores its chosen size on GameManager.Main,
 * together with gang-wars mode, friendly battle type and clan game type, then closes both clan
 * chat popups and opens the room screen. Awake wires the buttons, OnDestroy removes their
 * listeners, and the AudioManager used for the click sound is looked up in Start.
 */
using UnityEngine;
using VelvoMex;
using UnityEngine.UI;

namespace Tellazo.Clan
{
    public class ChatClanPopup : PopupBase
    {
        [SerializeField] private Button oneVsOneBtn;
        [SerializeField] private Button twoVsTwoBtn;
        [SerializeField] private Button fourVsFourBtn;

        private AudioManager _audioManger;
        private void Start()
        {
            // Looked up once here and reused by all three click handlers for the button sound.
            _audioManger = FindObjectOfType<AudioManager>();
        }
        public override void Activate()
        {
            base.Activate();
        }
        private void Awake()
        {
            oneVsOneBtn.onClick.AddListener(() => OnOneVsOneBtnClick());
            twoVsTwoBtn.onClick.AddListener(() => OnTwoVsTwoBtnClick());
            fourVsFourBtn.onClick.AddListener(() => OnFourVsFourBtnClick());
        }

        private void OnDestroy()
        {
            oneVsOneBtn.onClick.RemoveAllListeners();
            twoVsTwoBtn.onClick.RemoveAllListeners();
            fourVsFourBtn.onClick.RemoveAllListeners();
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        public override void OnBackKeyPressed()
        {
            // Back closes the companion chat-manage popup first and then whatever popup is on top,
            // so both clan chat panels close together.
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.DeactivateTopPopup();
        }

        private void OnOneVsOneBtnClick()
        {
            _audioManger.PlaySound("PopupButton");
            // The three handlers differ only in the FriendlyBattleType they store. The other three
            // settings are the same, and all four are written before the room screen is activated.
            GameManager.Main.friendlyBattleType = FriendlyBattleType.OneVsOne;
            GameManager.Main.gameMode = GameMode.GangWars;
            GameManager.Main.battleType = BattleType.Friendly_battle;
            GameManager.Main.gameType = GameType.Clan_Tag;
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();
            ScreenFactory.Instance.Activate<RoomScreen>();
        }

        private void OnTwoVsTwoBtnClick()
        {
            _audioManger.PlaySound("PopupButton");
            GameManager.Main.friendlyBattleType = FriendlyBattleType.TwoVsTwo;
            GameManager.Main.battleType = BattleType.Friendly_battle;
            GameManager.Main.gameMode = GameMode.GangWars;
            GameManager.Main.gameType = GameType.Clan_Tag;
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();
            ScreenFactory.Instance.Activate<RoomScreen>();
        }

        private void OnFourVsFourBtnClick()
        {
            _audioManger.PlaySound("PopupButton");
            GameManager.Main.friendlyBattleType = FriendlyBattleType.FourVsFour;
            GameManager.Main.battleType = BattleType.Friendly_battle;
            GameManager.Main.gameMode = GameMode.GangWars;
            GameManager.Main.gameType = GameType.Clan_Tag;

            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();
            ScreenFactory.Instance.Activate<RoomScreen>();
        }
    }
}
