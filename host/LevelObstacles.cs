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
