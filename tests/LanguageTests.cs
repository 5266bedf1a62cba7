// The game's texts and fonts by language (LanguageManager over Fenrirel.Language) from the shipped text files.
using System.Collections.Generic;
using Fenrirel.Language;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : GameTest
{
    [Fact]
    public void TextsAndFontFollowTheLanguage()
    {
        LanguageManager language = LanguageManager.GetInstance();
        string quit = language.GetGameText(LanguageText.Quit);
        Font enFont = language.GetGameFont();
        Assert.NotEmpty(quit);
        Assert.NotNull(enFont);
        // Switching LanguageUtil's language is expected to carry through: the asserts below check
        // that M_Functions.m_GameLanguage, the game texts and the font all follow it.
        LanguageUtil.instance.languageType = LanguageType.CN;
        // The finally puts English back even when an assert fails, so later tests in the same
        // process start in English.
        try
        {
            Assert.Equal(LanguageIndex.Chinese, M_Functions.m_GameLanguage);
            string cnQuit = language.GetGameText(LanguageText.Quit);
            Assert.NotEmpty(cnQuit);
            Assert.NotEqual(quit, cnQuit);
            Font cnFont = language.GetGameFont();
            Assert.NotSame(enFont, cnFont);
            Text text = Scenes.Object("Text", null, typeof(Text)).GetComponent<Text>();
            // SetFont is expected to give a new Text the current language's font, here the Chinese
            // one.
            text.SetFont();
            Assert.Same(cnFont, text.font);
        }
        finally
        {
            LanguageUtil.instance.languageType = LanguageType.EN;
        }
        // Back in English, Quit reads as before, so the Chinese switch left nothing behind.
        Assert.Equal(quit, language.GetGameText(LanguageText.Quit));
    }

    [Fact]
    public void GuideTextsByLevelAndIndexFallBackToTheLevelAndAMissingTextLogsAndIsEmpty()
    {
        List<string> errors = new List<string>();
        List<string> warnings = new List<string>();
        Application.LogCallback collect = (text, stack, type) =>
        {
            if (type == LogType.Error)
            {
                errors.Add(text);
            }
            else if (type == LogType.Warning)
            {
                warnings.Add(text);
            }
        };
        // The handler splits errors from warnings for the lookups below and is removed in the
        // finally.
        Application.logMessageReceived += collect;
        try
        {
            LanguageManager language = LanguageManager.GetInstance();
            string first = language.GetGuideText(7, 1);
            string second = language.GetGuideText(7, 2);
            Assert.NotEmpty(first);
            Assert.NotEmpty(second);
            Assert.NotEqual(first, second);
            Assert.Empty(warnings);
            string level = LanguageUtil.instance.GetUI("Guide_Level_1");
            Assert.NotEmpty(level);
            // Level 1 has no text per index, so step 1 falls back to the level's own text.
            Assert.Equal(level, language.GetGuideText(1, 1));
            Assert.Empty(errors);
            // A level with no guide text gives an empty string and logs exactly one error.
            Assert.Equal(string.Empty, language.GetGuideText(100000, 1));
            Assert.Single(errors);
            // Cleared so the single warning checked next comes from the missing label.
            warnings.Clear();
            Assert.Equal(string.Empty, LanguageUtil.instance.GetUI("label.nothing"));
            Assert.Contains("label.nothing", Assert.Single(warnings));
        }
        finally
        {
            Application.logMessageReceived -= collect;
        }
    }
}
