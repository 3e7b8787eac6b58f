// The scene's part of the host, as Unity would load it: the objects with the game's scripts, their inspector values,
// the prefabs and the hooked events. It is built under an inactive root and activated last, so Awake sees every field set.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public StateManager state;
    public IntroModule intro;
    public ConversationModule conversation;
    public SacrificeModule sacrifice;
    public BattleManager battle;
    public CameraFollow cameraFollow;
    /// <summary>
    /// Every Text made through Label is kept here in creation order. Screen.Show walks this list
    /// each frame and prints a label whenever its text changes, so a Text made with plain Add never
    /// reaches the console.
    /// </summary>
    public readonly List<Text> texts = new List<Text>();

    /// <summary>
    /// Each object made here is a child of parent, so it is active in the hierarchy only while its
    /// parent is. Nothing under the inactive root counts as active until Build ends.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Every component gets a new child object named name, so two calls never share a GameObject.
    /// Parts that must sit together, such as the AudioSource beside AudioManager, are added to the
    /// returned component's gameObject instead.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    Text Label(string name, GameObject parent)
    {
        var text = Add<Text>(name, parent);
        texts.Add(text);
        return text;
    }

    /// <summary>
    /// The sprite carries only a name. If it becomes the Thing image's sprite, Screen prints it as
    /// a name in brackets, e.g. Picture("chicken") shows as "[picture: chicken]".
    /// </summary>
    static Sprite Picture(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// A line expects an answer only when it names a setName. Line("Do you like chickens? (Y/N)",
    /// "chicken") gives expectAnswer true and setName "chicken", while Line("Welcome, GANDU.")
    /// gives expectAnswer false. Every line waits 0.5.
    /// </summary>
    static ChatQuestion Line(string chat, string setName = "")
    {
        return new ChatQuestion { chat = chat, expectAnswer = setName != "", waitTime = 0.5f, setName = setName };
    }

    /// <summary>
    /// setName is the enum's name, so AnimalList.wife gives "wife", the same string as the setName
    /// of the intro question about the wife. The two pictures are named "wife" and "wife (dead)".
    /// Each chat list puts its own first line before a shared closing line.
    /// </summary>
    static AnimalDetails Offering(AnimalList id, string name, string happy, string sad)
    {
        return new AnimalDetails
        {
            setName = id.ToString(),
            id = id,
            details = new DeadThing { id = id, name = name, alterImage = Picture(id.ToString()), deadImage = Picture(id + " (dead)") },
            happyChatList = new List<string> { happy, "The gods want what you love, GANDU." },
            sadChatList = new List<string> { sad, "Still, the gods want it, GANDU." }
        };
    }

    /// <summary>
    /// Each level offers a single animal. enemyCount holds enemies and enemies + 3, so
    /// Level(AnimalList.chicken, 8) gives {8, 11}. The three people arrays are the same for every
    /// level.
    /// </summary>
    static Level Level(AnimalList offering, int enemies)
    {
        return new Level { list = new[] { offering }, people = new[] { 6, 9 }, morePeople = new[] { 3, 5 }, lessPeople = new[] { 2, 4 }, enemyCount = new[] { enemies, enemies + 3 } };
    }

    // A body with a weapon in front of it: the thrust from minMoveTo to maxMoveTo reaches a foe at attack range.
    static GameObject Fighter(string name, string tag, GameObject parent, out WeaponControl weapon)
    {
        GameObject body = Make(name, parent);
        body.tag = tag;
        body.AddComponent<Rigidbody>();
        body.AddComponent<SphereCollider>().radius = 0.5f;
        // This ParticleSystem is what the controllers take as deathEffect, both in Soldier and for
        // the player in Build.
        body.AddComponent<ParticleSystem>();
        weapon = Add<WeaponControl>("Weapon", body);
        // The weapon starts 0.2 ahead of the body's centre along local z, inside the body's 0.5
        // radius, and its own collider has radius 0.3.
        weapon.transform.localPosition = new Vector3(0, 0, 0.2f);
        weapon.maxMoveTo = 1.5f;
        weapon.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
        return body;
    }

    /// <summary>
    /// charType is the soldier's own side and hostile is the side it fights: allies are Friend
    /// against Enemy, and enemies are the reverse. Soldiers turn at 360 against the player's 120
    /// and get an attack range of 4.
    /// </summary>
    static GameObject Soldier(string name, string tag, GameObject parent, CHARTYPE charType, CHARTYPE hostile)
    {
        GameObject body = Fighter(name, tag, parent, out WeaponControl weapon);
        var soldier = body.AddComponent<EnemyController>();
        soldier.charType = charType;
        soldier.hostile = hostile;
        soldier.weapon = weapon;
        soldier.deathEffect = body.GetComponent<ParticleSystem>();
        soldier.rotationSpeed = 360;
        soldier.attackRange = 4;
        return body;
    }

    public static Scene Build()
    {
        var s = new Scene();
        var root = new GameObject("Scene");
        root.SetActive(false);

        s.state = Add<StateManager>("StateManager", root);
        s.state.versionNumber = 1;
        s.state.winText = "Every battle is won. The gods are pleased with you.";
        // There are two levels, the wife first and then the chicken, with 6 and 8 as their base
        // enemy counts.
        s.state.levels = new[] { Level(AnimalList.wife, 6), Level(AnimalList.chicken, 8) };
        s.state.panel = Add<Image>("Panel", root);
        s.state.text = s.Label("WinText", root);

        var audio = Add<AudioManager>("Audio", root);
        audio.gameObject.AddComponent<AudioSource>();
        audio.battleMusic = new AudioClip { name = "battleMusic" };
        audio.menuMusic = new AudioClip { name = "menuMusic" };
        audio.playerAttack = new AudioClip { name = "playerAttack" };
        audio.friendAttack = new AudioClip { name = "friendAttack" };
        audio.enemyAttack = new AudioClip { name = "enemyAttack" };

        // The chained assignment gives StateManager and Scene the same IntroModule. The
        // conversation, sacrifice and battle modules below are wired the same way.
        var intro = s.state.intro = s.intro = Add<IntroModule>("Intro", root);
        intro.mainText = s.Label("IntroText", intro.gameObject);
        intro.curtain = Add<Image>("Curtain", intro.gameObject);
        intro.inputName = Add<InputField>("Name", intro.gameObject);
        intro.inputName.gameObject.AddComponent<CanvasGroup>();
        // Ending an edit of the name field calls intro.OnEnterName. Screen also prints this
        // field's text as it changes, so a name shows while it is typed.
        intro.inputName.onEndEdit.AddListener(intro.OnEnterName);
        intro.delayTime = 0.05f;
        intro.waitBetweenSentences = 1;
        intro.chatList = new List<ChatQuestion>
        {
            Line("What is your name, warrior?"),
            Line("Welcome, GANDU."),
            Line("Do you love your wife? (Y/N)", "wife"),
            Line("Do you like chickens? (Y/N)", "chicken"),
            Line("Then hear the gods.")
        };

        var talk = s.state.conversation = s.conversation = Add<ConversationModule>("Conversation", root);
        talk.curtain = Add<Image>("Curtain", talk.gameObject);
        talk.currentText = s.Label("Text", talk.gameObject);
        talk.titleImage = Add<Image>("Title", talk.gameObject);
        talk.titleImage.sprite = Picture("title");
        talk.chatList = new List<string> { "GANDU, the gods have heard of you.", "An army marches on your village.", "The gods ask for a sacrifice." };
        talk.delayTime = 0.05f;
        talk.delayTimeMultiplier = 1;
        talk.waitBetweenChats = 1;

        var offer = s.state.sacrifice = s.sacrifice = Add<SacrificeModule>("Sacrifice", root);
        offer.curtain = Add<Image>("Curtain", offer.gameObject);
        offer.currentText = s.Label("Text", offer.gameObject);
        offer.TheFlash = Add<Image>("Flash", offer.gameObject);
        offer.Noise = Add<Image>("Noise", offer.gameObject);
        offer.thing = Add<Image>("Thing", offer.gameObject);
        offer.defaultConfig = new SacrificeConfig { initialDelay = 0.5f, initialFadeInTime = 1, chatFadeInDelay = 0.5f, waitBetweenChats = 1, delayTimeInText = 0.05f };
        offer.details = new[]
        {
            Offering(AnimalList.wife, "your wife", "You love your wife.", "You do not love your wife."),
            Offering(AnimalList.chicken, "a chicken", "You like chickens.", "You do not like chickens.")
        };

        var prefabs = Make("Prefabs", root);
        // Prefabs is inactive, so the player, ally and enemy templates under it are not active in
        // the hierarchy and FindGameObjectsWithTag skips them. A clone made by Instantiate has no
        // parent and copies the template's own active flag, so it comes out active.
        prefabs.SetActive(false);
        GameObject player = Fighter("Player", "Player", prefabs, out WeaponControl playerWeapon);
        var controller = player.AddComponent<PlayerController>();
        controller.weapon = playerWeapon;
        controller.hostile = CHARTYPE.Enemy;
        controller.deathEffect = player.GetComponent<ParticleSystem>();
        controller.rotationSpeed = 120;

        GameObject world = Make("BattleWorld", root);
        var battle = s.state.battle = s.battle = Add<BattleManager>("Battle", root);
        // battle.player, battle.ally and battle.enemy are these inactive templates, not live
        // fighters.
        battle.player = player;
        battle.ally = Soldier("Ally", "PlayerTeam", prefabs, CHARTYPE.Friend, CHARTYPE.Enemy);
        battle.enemy = Soldier("Enemy", "EnemyTeam", prefabs, CHARTYPE.Enemy, CHARTYPE.Friend);
        // BattleWorld groups the battle's objects: the platform, the camera and the battle canvas
        // are made under it.
        battle.parent = world;
        battle.platform = Make("Platform", world);
        battle.camera = s.cameraFollow = Add<CameraFollow>("Camera", world);
        battle.canvas = Add<BattleCanvas>("BattleCanvas", world);
        battle.canvas.Noise = Add<Image>("Noise", battle.canvas.gameObject);
        battle.message = s.Label("Message", battle.canvas.gameObject);
        battle.backPanel = Add<Image>("BackPanel", battle.canvas.gameObject);
        // The player's data leaves minSpeed and minDamage at their defaults. Allies and enemies
        // get identical stats, and defaultConfig sets six of each side.
        battle.playerData = new CharacterData { maxSpeed = 300, maxHealth = 30, maxDamage = 4, fireRate = 0.4f };
        battle.alliesData = new CharacterData { minSpeed = 2, maxSpeed = 3, maxHealth = 10, minDamage = 1, maxDamage = 3, fireRate = 1 };
        battle.enemiesData = new CharacterData { minSpeed = 2, maxSpeed = 3, maxHealth = 10, minDamage = 1, maxDamage = 3, fireRate = 1 };
        battle.defaultConfig = new BattleData { totalAllies = 6, totalEnemies = 6 };

        root.SetActive(true);
        return s;
    }
}
