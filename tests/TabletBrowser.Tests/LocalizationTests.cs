/*
 * Checks that the shipped English data loads with the expected count of texts, none of them empty,
 * and that an unknown language name keeps the current language.
 */
using System.Collections;
using TabletBrowser;
using Xunit;

namespace TabletBrowser.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void ShippedEnglishFileGivesEveryTextAndAnUnknownNameChangesNothing()
        {
            Localization languages = new Localization();
            languages.GetLanguages();
            languages.PopulateLanguageData();

            languages.UpdateLanguage("en");
            SuperHashTable english = languages.currentLanguage;
            Assert.Equal("en", english.Name);
            Assert.Equal("English", english.DisplayName);
            Assert.Equal(65, english.Count);
            foreach (DictionaryEntry text in english)
            {
                // Passing the key as the message names which text is empty when this fails.
                Assert.False(string.IsNullOrEmpty((string)text.Value), (string)text.Key);
            }

            languages.UpdateLanguage("xx");
            // Same, not Equal: the object chosen before must still be the current one.
            Assert.Same(english, languages.currentLanguage);
        }
    }
}
