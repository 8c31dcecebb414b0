using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part that the game's scenes play: builds the objects that carry scripts, with their
/// inspector fields. Every other object comes from the engine stand-in's lookups.
/// </summary>
public static class Scenes
{
    private static readonly string[] Panels = { "finish", "continue", "practicePanel", "tixianPanel", "everyDayRedBagPanel", "signPanel", "tenRedBagPanel", "manybagPanel",
        "game/passBag", "game/passBag1", "game/lose", "game/leiji", "game/continue", "game/finish", "game/errorPanel",
        "home/firstBag", "invitePanel/rule", "invitePanel/team", "invitePanel/record" };

    public static void Build(string name)
    {
        GameObject canvas = new GameObject("Canvas");
        Transform root = canvas.transform;
        // As in a scene being loaded, the fields are set before the scripts wake.
        canvas.SetActive(false);
        if (name == "start")
        {
            HomeScene loading = canvas.AddComponent<HomeScene>();
            root.Find("Slider").GetComponent<Slider>().onValueChanged.AddListener(value => loading.ShowProcess());
        }
        else if (name == "main")
        {
            LoginPanel login = Add<LoginPanel>(root, "login", true);
            login.btn1 = root.Find("login/btn1").GetComponent<Button>();
            login.btn2 = root.Find("login/btn2").GetComponent<Button>();

            HomePanel home = Add<HomePanel>(root, "home", false);
            home.voiceOpenSpr = Resources.Load<Sprite>("voiceOpen");
            home.voiceCloseSpr = Resources.Load<Sprite>("voiceClose");
            home.firstbagBtnSpr = Sprites("firstbagBtn", 3);

            GamePanel game = Add<GamePanel>(root, "game", false);
            game.close1 = Hidden(root, "game/passBag1/close1");
            game.close2 = Hidden(root, "game/passBag1/close2");
            game.close3 = Hidden(root, "game/lose/close3");
            game.close4 = Hidden(root, "game/lose/close4");
            game.normalSpr = Resources.Load<Sprite>("normal");
            game.rightSpr = Resources.Load<Sprite>("right");
            game.wrongSpr = Resources.Load<Sprite>("wrong");
            game.passbagBtnSpr = Sprites("passbagBtn", 3);
            game.leijiBtnSpr = Sprites("leijiBtn", 3);
            game.finishBtnSpr = Sprites("finishBtn", 2);

            invitePanel invite = Add<invitePanel>(root, "invitePanel", false);
            invite.btnList = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                invite.btnList[i] = root.Find("invitePanel/team/Scroll View/Viewport/Content/Image (1)/Image (1)/tab" + (i + 1)).GetComponent<Button>();
                invite.btnList[i].transform.localPosition = new Vector3(200 * (i - 1), 0, 0);
            }
            invite._str1 = root.Find("invitePanel/str1").GetComponent<Text>();
            invite._str2 = root.Find("invitePanel/str2").GetComponent<Text>();
            invite._str3 = root.Find("invitePanel/str3").GetComponent<Text>();
            invite._str4 = root.Find("invitePanel/str4").GetComponent<Text>();
            invite._str5 = root.Find("invitePanel/str5").GetComponent<Text>();
            invite.tipsSprite = Sprites("tips", 2);

            foreach (string panel in Panels)
            {
                root.Find(panel).gameObject.SetActive(false);
            }
        }
        canvas.SetActive(true);
    }

    private static T Add<T>(Transform root, string path, bool active) where T : MonoBehaviour
    {
        GameObject go = root.Find(path).gameObject;
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    private static Button Hidden(Transform root, string path)
    {
        Button button = root.Find(path).GetComponent<Button>();
        button.gameObject.SetActive(false);
        return button;
    }

    private static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Resources.Load<Sprite>(name + i);
        }
        return sprites;
    }
}
