// Scene 2, "LevelScene", continued: the prefabs of the board's machines and obstacles whose managers take parts of
// their own (counters, pictures, animations, children found by name), blank (no art).
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The item machine above a column (ItemMachineManager: the step count and item mark as text meshes, the item's
    // picture, the machine's Spine and the item's legacy animation, one picture per kind of item it drops).
    static GameObject ItemMachinePrefab()
    {
        GameObject go = Prefab("LevelScene/ItemMachine", typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(Animation));
        ItemMachineManager machine = go.AddComponent<ItemMachineManager>();
        Set(machine, "m_animation", go.GetComponent<SkeletonAnimation>());
        Set(machine, "m_ItemAnimation", go.GetComponent<Animation>());
        Set(machine, "Text_Step", Object("Text_Step", go.transform, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>());
        GameObject flag = Object("Text_ItemFlag", go.transform, typeof(MeshRenderer), typeof(TextMesh));
        flag.SetActive(false);   // shown only for a bomb box (SetItemMachineItemSprite)
        Set(machine, "Text_ItemFlag", flag.GetComponent<TextMesh>());
        Set(machine, "Image_Item", Add<SpriteRenderer>("Image_Item", go.transform));
        foreach (string sprites in new[] { "Sprite_CrossMarchItems", "Sprite_FourMarch_ColumnItems", "Sprite_FourMarch_RowItems", "Sprite_ColorBooks", "Sprite_NormalItems" })
        {
            Set(machine, sprites, BlankSprites(7));   // one per colour
        }
        Set(machine, "Sprite_SpecialItems", BlankSprites(11));   // SetItemMachineItemSprite: 0..10
        return go;
    }

    // The dragon egg (ItemManager.Start finds under its "Item" the hatched dragon with its DragonManager, the nest and the
    // egg, and shows one by the dragon's stage; MoveEffectManager flies the "Dragon" off when it is collected).
    static GameObject DragonPrefab(string name)
    {
        GameObject go = BoardItem(name, M_ItemType.Dragon, M_ItemColor.Color_Dragon1);
        Transform picture = go.transform.Find("Item");
        GameObject dragon = Object("Dragon", picture, typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(DragonManager));
        dragon.GetComponent<DragonManager>().DragonEggBreakEffect = Prefab("LevelScene/DragonEggBreak", typeof(MeshRenderer), typeof(SkeletonAnimation));
        Object("DragonNest", picture, typeof(SpriteRenderer));
        Object("DragonEgg", picture, typeof(SpriteRenderer));
        return go;
    }

    // The jelly (StoneManager.SetJellyAnim): as it spreads onto an item, it hides the picture on its "Item" and plays
    // the Spine of its second child, inactive till then; when that ends it shows the picture again and hides the one
    // Spine it finds among its children (JellyState_Complete), so its "Item" carries a picture only.
    static GameObject JellyPrefab()
    {
        GameObject go = BoardItem("Block_17", M_ItemType.Jelly, M_ItemColor.Color_Null, typeof(StoneManager));
        UnityEngine.Object.DestroyImmediate(go.transform.Find("Item").GetComponent<SkeletonAnimation>());
        GameObject spread = Object("Spread", go.transform, typeof(MeshRenderer), typeof(SkeletonAnimation));
        spread.SetActive(false);
        spread.transform.SetSiblingIndex(1);
        return go;
    }

    // A square of a hidden area (ExtendBlock: four corner pictures and four frame pieces, the two corner links, and
    // the pictures and colours by the colour the area waits for).
    static GameObject ExtendBlockPrefab()
    {
        GameObject go = Prefab("LevelScene/ExtendBlock", typeof(ExtendBlock));
        ExtendBlock block = go.GetComponent<ExtendBlock>();
        SpriteRenderer[] corners = new SpriteRenderer[4], frames = new SpriteRenderer[4];
        for (int i = 0; i < 4; i++)
        {
            corners[i] = Add<SpriteRenderer>("Corner" + i, go.transform);
            frames[i] = Add<SpriteRenderer>("Frame" + i, go.transform);
            frames[i].gameObject.SetActive(false);   // ChangeSprite shows the pieces the area's shape needs
        }
        Set(block, "spriteRenderer", corners);
        Set(block, "frameRenderer", frames);
        foreach (string link in new[] { "upAndLeftConnect", "upAndRightConnect" })
        {
            GameObject g = Object(link, go.transform, typeof(SpriteRenderer));
            g.SetActive(false);
            Set(block, link, g);
        }
        Set(block, "abroadFrame", BlankSprites(8));
        Set(block, "insideFrame", BlankSprites(4));
        Set(block, "notHorn", BlankSprites(4));
        Set(block, "haveHorn", BlankSprites(4));
        Set(block, "imageColor", Colours(6));   // one per item colour
        Set(block, "frameColor", Colours(6));
        return go;
    }

    // The bomb that opens a hidden area (ExtendBombManager: the wanted colour's picture and frame, the count left,
    // the picture shown as it blasts and the blast's animation; it raises its canvas as it blasts).
    static GameObject ExtendBombPrefab()
    {
        GameObject go = Prefab("LevelScene/ExtendBomb", typeof(Canvas), typeof(Animation), typeof(ExtendBombManager));
        ExtendBombManager bomb = go.GetComponent<ExtendBombManager>();
        Set(bomb, "targetItem", Add<Image>("TargetItem", go.transform));
        Set(bomb, "frame", Add<Image>("Frame", go.transform));
        Set(bomb, "needNumText", Add<Text>("NeedNum", go.transform));
        GameObject end = Object("EndImage", go.transform, typeof(Image));
        end.SetActive(false);
        Set(bomb, "endImage", end);
        Set(bomb, "blastAnim", go.GetComponent<Animation>());
        Set(bomb, "targetSprite", BlankSprites(6));
        Set(bomb, "textColor", Colours(6));
        Set(bomb, "frameColor", Colours(6));
        return go;
    }

    static Color[] Colours(int count)
    {
        Color[] colours = new Color[count];
        for (int i = 0; i < count; i++)
        {
            colours[i] = Color.white;
        }
        return colours;
    }

    // The golden key under the ice (GoldKeyManager: its "Bear" plays and flies off when the ice over it is gone; the
    // level finds the keys by their tag).
    static GameObject GoldKeyPrefab()
    {
        GameObject go = Prefab("LevelScene/GoldKey");
        go.tag = "GoldKey";
        Object("Bear", go.transform, typeof(MeshRenderer), typeof(SkeletonAnimation));
        DefaultCurves(go.AddComponent<GoldKeyManager>());
        return go;
    }

    // The sun under the ice and the clouds over the hidden squares (PendItemManager: its own Spine, and for a cloud,
    // which it knows by its name, a face that turns against the cloud's turn).
    static GameObject PendingItemPrefab(string name)
    {
        GameObject go = Prefab("LevelScene/" + name, typeof(MeshRenderer), typeof(SkeletonAnimation));
        PendItemManager pending = go.AddComponent<PendItemManager>();
        GameObject face = Object("Face", go.transform, typeof(MeshRenderer), typeof(SkeletonAnimation));
        Set(pending, "m_face", face.transform);
        Set(pending, "m_faceAnimation", face.GetComponent<SkeletonAnimation>());
        // the freed sun, leaving, clears the clouds at "yun", brings in the squares hidden under them at
        // "diban_ruchang" and drops their items at "DL_yuanjian"
        KeyEvent(go.GetComponent<SkeletonAnimation>(), "taiyang_tuichang", 0.2f, "yun");
        KeyEvent(go.GetComponent<SkeletonAnimation>(), "taiyang_tuichang", 0.4f, "diban_ruchang");
        KeyEvent(go.GetComponent<SkeletonAnimation>(), "taiyang_tuichang", 0.6f, "DL_yuanjian");
        return go;
    }

    // The stone maker at a board's edge (StoneMakerManager: its Spine, given the art of the side it faces, Forward 0..4).
    static GameObject StoneMakerPrefab()
    {
        GameObject go = Prefab("LevelScene/StoneMaker", typeof(MeshRenderer), typeof(SkeletonAnimation));
        StoneMakerManager maker = go.AddComponent<StoneMakerManager>();
        Set(maker, "_makerAnim", go.GetComponent<SkeletonAnimation>());
        SkeletonDataAsset[] sides = new SkeletonDataAsset[5];
        for (int i = 0; i < sides.Length; i++)
        {
            sides[i] = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        }
        Set(maker, "skeletonDatas", sides);
        return go;
    }

    // The bomb box (ItemManager.SetBombBox: the count left on the TextMesh of its "Power"/"Text", its "Item" Spine; a
    // count down plays "xiangzi_1_TZ", whose "shuzi" takes one off; the count run out plays "xiangzi_BZ_RC", whose "UI"
    // ends the level; StoneManager.SetStone takes the same Spine).
    static GameObject BombBoxPrefab()
    {
        GameObject go = BoardItem("Block_4", M_ItemType.BombBox, M_ItemColor.Color_Null, typeof(StoneManager));
        Object("Text", Object("Power", go.transform).transform, typeof(MeshRenderer), typeof(TextMesh));
        SkeletonAnimation box = go.transform.Find("Item").GetComponent<SkeletonAnimation>();
        KeyEvent(box, "xiangzi_1_TZ", 0.5f, "shuzi");
        KeyEvent(box, "xiangzi_BZ_RC", 0.5f, "UI");
        return go;
    }

    // The colour bomb over four squares (ColorBombManager: one slice picture per colour it waits for, tinted from the
    // colours by colour number 0..6, the slices' holder hidden as it goes off, and its Spine, whose "TC" clears the
    // board and flies it to the goal at "YJ_tiao").
    static GameObject ColorBombPrefab()
    {
        GameObject go = Prefab("LevelScene/ColorBomb", typeof(ColorBombManager));
        ColorBombManager bomb = go.GetComponent<ColorBombManager>();
        SkeletonAnimation anim = Add<SkeletonAnimation>("Bomb", go.transform);
        anim.gameObject.AddComponent<MeshRenderer>();
        KeyEvent(anim, "TC", 0.5f, "YJ_tiao");
        Set(bomb, "m_BombAnim", anim);
        GameObject slices = Object("Slices", go.transform);
        Set(bomb, "m_Slices", slices);
        Set(bomb, "m_SliceImages", Many<SpriteRenderer>("Slice", slices.transform, 6));
        Set(bomb, "m_SliceColors", Colours(7));
        return go;
    }

    // The picture that flies to the goal as a doughnut or a colour bomb is collected, pooled ("LevelRes/Effects/FlyDonut":
    // MoveEffectManager.ColorBombCollect sets the order of its SpriteRenderer, DonutFly its picture: [0] the doughnut,
    // 1..6 a coloured stone's).
    static void FlyDonutPrefab()
    {
        GameObject go = Prefab("LevelRes/Effects/FlyDonut", typeof(SpriteRenderer), typeof(DonutFly));
        Set(go.GetComponent<DonutFly>(), "SprDonut", go.GetComponent<SpriteRenderer>());
        Set(go.GetComponent<DonutFly>(), "_sprites", BlankSprites(7));
    }

    // A book, plain (Color_Book) or coloured (Color_Book_G..O: an item colour + 53): an item of type Book on a plain square
    // that a match beside it hits, a plain one by any colour, a coloured one by its own (MoveEffectManager.tryCleanBlock).
    // StoneManager.SetStone/ClearBlock shows one of Vals' book pictures per layer left on its "Item"; when it is through, it
    // flies to its goal, which MoveEffectManager.CollectItem knows by its name ("Book...").
    static GameObject BookPrefab(string name, M_ItemColor color)
    {
        return BoardItem(name, M_ItemType.Book, color, typeof(StoneManager));
    }

    // The Santa gift on its blocked square: hit, its box plays on the "Item" Spine (StoneManager.ClearBlock) and throws a
    // bottle to the bottle goal (MoveEffectManager.BottleItemCollect).
    static GameObject SantaGiftPrefab()
    {
        return BoardItem("SantaGift", M_ItemType.SantaGift, M_ItemColor.Color_Null, typeof(StoneManager));
    }

    // The gem box (the board sets its type, shut or open, and turns it at each move: StoneManager.ChangeGemBoxState); hit
    // while open, it jumps out ("jumpbox" on its "Item" Spine), sends its gem to the goal at "shijian01" and is gone as the
    // jump ends.
    static GameObject GemBoxPrefab()
    {
        GameObject go = BoardItem("GemBox", M_ItemType.GemBoxClose, M_ItemColor.Color_GemBox, typeof(StoneManager));
        KeyEvent(go.transform.Find("Item").GetComponent<SkeletonAnimation>(), "jumpbox", 0.5f, "shijian01");
        return go;
    }

    // The bears under ice, one prefab for the three kinds (IceBearManager.InitIceBear: shows the bear of its kind and
    // its ices, inactive till then, and lays the ices into the board's item pool, so each ice is a board item with an
    // "Item"; the bear freed of its last ice plays its "RC", and as that ends flies to the goal).
    static GameObject IceBearPrefab()
    {
        GameObject go = Prefab("LevelScene/IceBear", typeof(IceBearManager));
        IceBearManager manager = go.GetComponent<IceBearManager>();
        GameObject[] bears = new GameObject[3];   // [0] the big one, [1] the one lying in a row, [2] the one in a column
        for (int i = 0; i < bears.Length; i++)
        {
            bears[i] = Object("Bear" + i, go.transform, typeof(MeshRenderer), typeof(SkeletonAnimation));
            bears[i].SetActive(false);
        }
        Set(manager, "bears", bears);
        // the ices in the order of the bear's squares (M_GamePlay.CreateIceBear's OccupyPos), from the bear's corner
        Set(manager, "bigColIces", IceBearIces("BigColIce", go.transform, M_ItemType.Big_Col_IceBear, 0, 0, 1, 0, 0, 1, 1, 1, 0, 2, 1, 2));
        Set(manager, "smallRowIces", IceBearIces("SmallRowIce", go.transform, M_ItemType.Small_Row_IceBear, 0, 0, 1, 0));
        Set(manager, "smallColIces", IceBearIces("SmallColIce", go.transform, M_ItemType.Small_Col_IceBear, 0, 0, 0, 1));
        DefaultCurves(manager);
        return go;
    }

    static GameObject[] IceBearIces(string name, Transform bear, M_ItemType type, params int[] squares)
    {
        GameObject[] ices = new GameObject[squares.Length / 2];
        for (int i = 0; i < ices.Length; i++)
        {
            ices[i] = Object(name + i, bear, typeof(ItemManager));
            ices[i].transform.localPosition = new Vector3(squares[2 * i] - 0.5f, squares[2 * i + 1] - 0.5f) * 160f;
            GameObject picture = Object("Item", ices[i].transform, typeof(SpriteRenderer), typeof(Animation));
            ItemManager item = ices[i].GetComponent<ItemManager>();
            item.ItemType = type;
            item.m_Color = M_ItemColor.Color_Null;   // a block: the bear, not its ice, goes to the goal (CleanIce)
            item.m_spriteRenderer = picture.GetComponent<SpriteRenderer>();
            ices[i].SetActive(false);
        }
        return ices;
    }

    // The pearl shell (StoneManager: a line beside it opens it; one beside it while it is open lets out its pearl at
    // "titu" as it plays "exit", and the pearl flies to the goal as a picture, PoolType.FlyPearl).
    static GameObject PearlShellPrefab()
    {
        GameObject go = BoardItem("Special_PearlShell", M_ItemType.PearlShell, M_ItemColor.Color_PearlShell, typeof(StoneManager));
        KeyEvent(go.transform.Find("Item").GetComponent<SkeletonAnimation>(), "exit", 0.5f, "titu");
        Prefab("LevelRes/Effects/" + PoolType.FlyPearl, typeof(SpriteRenderer));
        return go;
    }

    // The hen (StoneManager: hit by a line, it lays an egg after the move, PoolType.EggBorn, whose DragonBearManager
    // puts the dragon egg in its place as its Spine ends, and flies onto an item, which it takes at "YJxiaoshi" as it
    // lands).
    static GameObject HenPrefab()
    {
        GameObject go = BoardItem("Special_Hen", M_ItemType.Item_Hen, M_ItemColor.Color_Item_Hen, typeof(StoneManager));
        KeyEvent(go.transform.Find("Item").GetComponent<SkeletonAnimation>(), "3_jiangluo", 0.5f, "YJxiaoshi");
        GameObject egg = Prefab("LevelRes/Effects/" + PoolType.EggBorn, typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(DragonBearManager));
        Set(egg.GetComponent<DragonBearManager>(), "m_animation", egg.GetComponent<SkeletonAnimation>());
        return go;
    }

    // The ice cream (StoneManager: hit by a line, it blasts after the move and sprays at "tuxue" one PoolType.IceCreamBlast
    // onto each plain item around it, whose IceCreamBlastEffect ices that item as its Spine ends).
    static GameObject IceCreamPrefab()
    {
        GameObject go = BoardItem("Special_IceCream", M_ItemType.IceCream, M_ItemColor.Color_IceCream, typeof(StoneManager));
        KeyEvent(go.transform.Find("Item").GetComponent<SkeletonAnimation>(), "chufa", 0.5f, "tuxue");
        GameObject spray = Prefab("LevelRes/Effects/" + PoolType.IceCreamBlast, typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(IceCreamBlastEffect));
        Set(spray.GetComponent<IceCreamBlastEffect>(), "m_animation", spray.GetComponent<SkeletonAnimation>());
        return go;
    }

    // The items that the DERIVE, EGG, DOUGHNUT and COOKIEMK lines drop in and the map places (35, 68, 69, 71): each
    // carries its family's type and colour (the goals match the colour: LevelManager.checkCollectionColor). The derive
    // box, doughnut and cookie maker are StoneManager blocks whose "Item" Spine plays as they are hit (the derive box
    // goes at the end of its "baozha"; the doughnut takes a skin); MoveEffectManager knows the doughnut by its name.
    static GameObject DropInPrefab(string name, M_ItemType type, M_ItemColor color)
    {
        return BoardItem(name, type, color, typeof(StoneManager));
    }

    // The bird egg (ItemManager.Start finds under its "Item" the egg and the hidden bird with its DragonManager;
    // BirdEggHatch shows the bird, which flies to the goal as "Dragon").
    static GameObject BirdEggPrefab()
    {
        GameObject go = BoardItem("BirdEgg", M_ItemType.BirdEgg, M_ItemColor.Color_BirdEgg);
        Transform picture = go.transform.Find("Item");
        GameObject bird = Object("Dragon", picture, typeof(MeshRenderer), typeof(SkeletonAnimation), typeof(DragonManager));
        bird.GetComponent<DragonManager>().DragonEggBreakEffect = Prefab("LevelScene/BirdEggBreak", typeof(MeshRenderer), typeof(SkeletonAnimation));
        bird.SetActive(false);
        Object("DragonEgg", picture, typeof(SpriteRenderer));
        return go;
    }

    // The cookie dog, two squares wide (M_GamePlay drops it when the squares under both its halves are free, the level
    // collects it at the bottom, and MoveEffectManager.SpecialCollect knows it by its name and raises the "Dog" under
    // its "Item" as it flies to the goal).
    static GameObject CookieDogPrefab()
    {
        GameObject go = BoardItem("CookieDog", M_ItemType.CookieDog, M_ItemColor.Color_CookieDog);
        Object("Dog", go.transform.Find("Item"), typeof(MeshRenderer), typeof(SkeletonAnimation));
        return go;
    }

    // The balloon clown (ItemManager.Start takes the Spine on its "Item" by its type: left alone for some moves it
    // flies a square up with "chufa", then breathes with "huxi"; collected at the bottom, known by its name).
    static GameObject CookieClownPrefab()
    {
        return BoardItem("CookieClown", M_ItemType.CookieClown, M_ItemColor.Color_CookieClown);
    }
}
