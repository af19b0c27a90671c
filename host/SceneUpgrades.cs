/*
 * Builds the menu scene's upgrades popup and skill tree, hands their objects to an UpgradesManager
 * and a SkillTreeDialogManager, and writes their visible state as text. BuildUpgrades creates both
 * managers, wires each buy, learn, close and skill node button to a manager method, and joins the
 * info FSM's doEnchant state to a chance roll. ScreenUpgrades only reads back the fields
 * BuildUpgrades filled, so it reports nothing before BuildUpgrades has run. Both methods rely on
 * the same stat order (Str, Def, Speed, Hp, Morale) in every per-stat array and field.
 */
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// The upgrades popup (Upgrades) and the skill tree (SkillTree) of the menu scene, and their part of the screen.
/// </summary>
public partial class SceneBuilder
{
    /// <summary>
    /// The index order ties each stat to its buy callback, its UI node field and its armour array,
    /// and the names also form child object names: "Str" at level 3 gives "Str3".
    /// </summary>
    static readonly string[] UpgradeStats = { "Str", "Def", "Speed", "Hp", "Morale" };

    /// <summary>
    /// Stays null until BuildUpgrades runs, and ScreenUpgrades skips the upgrades section while it
    /// is null.
    /// </summary>
    private UpgradesManager upgrades;
    private SkillTreeDialogManager skillTree;

    partial void BuildUpgrades()
    {
        // The popup: per stat a price text, a bar and a buy button (whose click calls the manager), and the
        // preview character with ten armour pieces per stat.
        GameObject up = Root("Upgrades");
        upgrades = up.AddComponent<UpgradesManager>();
        // Must follow the order of UpgradeStats, so buys[1] (UpgradeDef) is the one wired to the
        // "Def" button.
        EventDelegate.Callback[] buys = { upgrades.UpgradeStr, upgrades.UpgradeDef, upgrades.UpgradeSpeed, upgrades.UpgradeHp, upgrades.UpgradeMorale };
        UpgradeUiNode[] nodes = new UpgradeUiNode[5];
        UpgradeCharacterNode[][] pieces = new UpgradeCharacterNode[5][];
        SkinnedMeshRenderer character = Obj<SkinnedMeshRenderer>("Character", up.transform);
        // The bound 5 is the length of UpgradeStats, buys, nodes and pieces.
        for (int s = 0; s < 5; s++)
        {
            Transform stat = Obj(UpgradeStats[s], up.transform).transform;
            UIButton button = Obj<UIButton>("Button", stat);
            button.onClick.Add(new EventDelegate(buys[s]));
            nodes[s] = new UpgradeUiNode
            {
                coinsTxt = Obj<TextMeshPro>("Coins", stat),
                progresssBar = Obj<UIProgressBar>("Bar", stat),
                upgradeButton = button.gameObject
            };
            pieces[s] = new UpgradeCharacterNode[10];
            // i runs from 0 to 9, so the pieces are named from level 1 to level 10.
            for (int i = 0; i < 10; i++)
            {
                // Each level shows its own piece of armour (helmet and plate for that level).
                Transform piece = Obj(UpgradeStats[s] + (i + 1), character.transform).transform;
                // ScreenUpgrades looks only at element 0, the helmet, to tell which piece is
                // shown.
                pieces[s][i] = new UpgradeCharacterNode { UpgradeObjects = new[] { Obj("Helmet", piece), Obj("Plate", piece) } };
            }
        }
        upgrades.upgradeSTR = nodes[0];
        upgrades.upgradeDEF = nodes[1];
        upgrades.upgradeSPEED = nodes[2];
        upgrades.upgradeHP = nodes[3];
        upgrades.upgradeMORALE = nodes[4];
        upgrades.STRObjs = pieces[0];
        upgrades.DEFObjs = pieces[1];
        upgrades.SPEEDObjs = pieces[2];
        upgrades.HPObjs = pieces[3];
        upgrades.MORALEObjs = pieces[4];
        upgrades.Character = character;
        // All four materials use the Standard shader and differ only by name, which is what
        // ScreenUpgrades prints as the body.
        character.material = NamedMaterial("Body0");
        upgrades.MATERIALSObjs = new[] { NamedMaterial("Body1"), NamedMaterial("Body2"), NamedMaterial("Body3") };
        upgrades.WallMat = NamedMaterial("Wall");

        // The skill tree: the info panel, its state machine and one node per skill of the data (the tree's scene
        // lays out one node per skill).
        GameObject tree = Root("SkillTree");
        skillTree = tree.AddComponent<SkillTreeDialogManager>();
        skillTree.Locked = new Color(0.5f, 0.5f, 0.5f, 1f);
        skillTree.UnLocked = Color.white;
        GameObject info = Obj("SkillInfo", tree.transform);
        // The panel starts hidden, and ScreenUpgrades lists its details only while it is active in
        // the hierarchy.
        info.SetActive(false);
        skillTree.SkillInfoGO = info;
        skillTree.SkillInfoFSM = info.AddComponent<PlayMakerFSM>();
        skillTree.SkillTitle = Obj<TextMeshPro>("Title", info.transform);
        skillTree.SkillDesc = Obj<TextMeshPro>("Desc", info.transform);
        skillTree.SkillIco = Sprite("Icon", info.transform);
        skillTree.SkillInfoReqGrpGO = Obj("Requirements", info.transform);
        skillTree.SkillLvl = Obj<TextMeshPro>("Level", skillTree.SkillInfoReqGrpGO.transform);
        skillTree.SkillChance = Obj<TextMeshPro>("Chance", skillTree.SkillInfoReqGrpGO.transform);
        UIButton learn = Obj<UIButton>("LearnButton", info.transform);
        learn.onClick.Add(new EventDelegate(skillTree.LearnSkilll));
        skillTree.LearnButtonGO = learn.gameObject;
        skillTree.ResearchText = Obj<TextMeshPro>("Research", learn.transform);
        skillTree.CannotLearnGO = Obj("CannotLearn", info.transform);
        UIButton close = Obj<UIButton>("CloseButton", info.transform);
        close.onClick.Add(new EventDelegate(skillTree.HideSkillInfo));

        // The FSM's doEnchant: roll enchantChance, on success the tier is learned; a failed roll only
        // tells so (the currencies stay spent).
        PlayMakerFSM fsm = skillTree.SkillInfoFSM;
        fsm.Join("doEnchant", () =>
        {
            float chance = fsm.FsmVariables.GetFsmFloat("enchantChance").Value;
            // Random.value can return exactly 1, so the chance >= 1 test makes a chance of 1
            // always succeed. A chance of 0.25 succeeds on rolls below 0.25, and a chance of 0 or
            // less never does.
            if (Random.value < chance || chance >= 1f)
            {
                skillTree.SkillLearned();
            }
            else
            {
                Debug.Log("[fsm " + fsm.name + "] enchant failed");
            }
        });

        // Nodes are named "Skill" plus SkillId, which gives one child per entry of the skill data.
        foreach (Skill skill in GameDB.LoadData<Skills>("Skills").SkillTree)
        {
            SkillTreeNode node = Obj<SkillTreeNode>("Skill" + skill.SkillId, tree.transform);
            node.SkillId = skill.SkillId;
            node.SkillTierLabel = Obj<TextMeshPro>("Tier", node.transform);
            node.SkillIcon = Sprite("Icon", node.transform);
            UIButton nodeButton = node.gameObject.AddComponent<UIButton>();
            nodeButton.onClick.Add(new EventDelegate(node.ShowSkillInfo));
        }
    }

    private static Material NamedMaterial(string name)
    {
        return new Material(Shader.Find("Standard")) { name = name };
    }

    partial void ScreenUpgrades(StringBuilder sb)
    {
        // Activity in the hierarchy also counts inactive parents, so a popup under a hidden parent
        // is not reported.
        if (upgrades != null && upgrades.gameObject.activeInHierarchy)
        {
            sb.AppendLine("-- upgrades (colour " + Singleton<GlobalController>.Instance.PlayerConf.GetPlayerColor()
                + ", wall " + upgrades.WallMat.GetColor("_Color") + ", body " + upgrades.Character.material.name + ")");
            UpgradeUiNode[] nodes = { upgrades.upgradeSTR, upgrades.upgradeDEF, upgrades.upgradeSPEED, upgrades.upgradeHP, upgrades.upgradeMORALE };
            UpgradeCharacterNode[][] pieces = { upgrades.STRObjs, upgrades.DEFObjs, upgrades.SPEEDObjs, upgrades.HPObjs, upgrades.MORALEObjs };
            for (int s = 0; s < nodes.Length; s++)
            {
                string shown = "-";
                // The loop keeps the last active helmet, so shown is the highest active level.
                // Active helmets 1 to 4 give "4", and none gives "-".
                for (int i = 0; i < pieces[s].Length; i++)
                {
                    if (pieces[s][i].UpgradeObjects[0].activeSelf)
                    {
                        shown = (i + 1).ToString();
                    }
                }
                // Invariant culture prints a bar value of 0.5 as "0.5" in every locale. A hidden
                // buy button is reported as maxed instead of showing its price.
                sb.AppendLine("  " + UpgradeStats[s] + ": bar " + nodes[s].progresssBar.value.ToString("0.0", CultureInfo.InvariantCulture)
                    + (nodes[s].upgradeButton.activeSelf ? ", buy for " + nodes[s].coinsTxt.text : ", maxed") + ", piece " + shown);
            }
        }
        if (skillTree != null && skillTree.gameObject.activeInHierarchy)
        {
            sb.AppendLine("-- skill tree");
            foreach (SkillTreeNode node in skillTree.GetComponentsInChildren<SkillTreeNode>())
            {
                // A node counts as locked whenever its icon colour is not exactly equal to
                // UnLocked, because Color.Equals compares each component exactly.
                sb.AppendLine("  " + node.name + ": " + node.SkillTierLabel.text + " " + node.SkillIcon.spriteName
                    + (node.SkillIcon.color.Equals(skillTree.UnLocked) ? "" : " (locked)"));
            }
            if (skillTree.SkillInfoGO.activeInHierarchy)
            {
                sb.AppendLine("  info: " + skillTree.SkillTitle.text + " [" + skillTree.SkillIco.spriteName + "]");
                // Empty lines are dropped, so "A\n\nB" is printed as two lines.
                foreach (string line in skillTree.SkillDesc.text.Split('\n'))
                {
                    if (line.Length > 0) sb.AppendLine("    " + line);
                }
                // Only activeSelf is checked here, because the enclosing test already ensured the
                // info panel is active in the hierarchy.
                if (skillTree.SkillInfoReqGrpGO.activeSelf)
                {
                    sb.AppendLine("    level " + skillTree.SkillLvl.text + ", chance " + skillTree.SkillChance.text);
                }
                if (skillTree.LearnButtonGO.activeSelf)
                {
                    sb.AppendLine("    [learn] " + skillTree.ResearchText.text);
                }
                // The CannotLearn object is reported under the fixed wording "player level too
                // low", whatever text the object itself holds.
                if (skillTree.CannotLearnGO.activeSelf)
                {
                    sb.AppendLine("    player level too low");
                }
            }
        }
    }
}
