using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Game.Tests.MasterData
{
    // InitGameSystem hands the language zip to GlobalResourceLoader.LoadMultilingualData: "<Lang>Wordings" fills the
    // text table that StringTable.GetStringTable reads, "<Lang>Texts" the translations of the master data.
    [Collection("Engine")]
    public class StringTableTests
    {
        static byte[] Wordings()
        {
            return new MasterDataWriter()
                .Row().Str1("COMMON_CANCEL").Str2("Cancel")
                .Row().Str1("11").Str2("OK")
                .ToBytes();
        }

        static void Load(LanguageType language, Dictionary<string, byte[]> zip)
        {
            StringTable.languageType = language;
            MasterDataWriter.Run(GlobalResourceLoader.LoadMultilingualData(null, MasterDataWriter.Zip(zip), null, p => { }));
        }

        [Fact]
        public void WordingsAreLookedUpByTextIdNameOrNumber()
        {
            try
            {
                Load(LanguageType.English, new Dictionary<string, byte[]> {
                    { "EnglishWordings", Wordings() },
                    { "EnglishTexts", new MasterDataWriter().Row().Str1("PvRules").Str1("3").Str2("Duel").Str2("").Str2("").Str2("").Str2("").ToBytes() },
                });

                Assert.Equal(LanguageType.English, StringTable.languageType);
                Assert.Equal("Cancel", StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
                Assert.Equal("OK", StringTable.GetStringTable(StringTable.TableData.ST_11_OK));
                Assert.Equal("OK", StringTable.GetStringTable(11));
                Assert.Equal(string.Empty, StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
                Assert.Equal("Duel", StringTable.XlsDataDictionary["PvRules3_1"]);
            }
            finally
            {
                StringTable.languageType = LanguageType.Japanese;
            }
        }

        [Fact]
        public void LanguageWithoutTextsFallsBackToJapanese()
        {
            try
            {
                Load(LanguageType.French, new Dictionary<string, byte[]> { { "FrenchWordings", Wordings() } });

                Assert.Equal(LanguageType.Japanese, StringTable.languageType);
                Assert.Equal("Cancel", StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL));
            }
            finally
            {
                StringTable.languageType = LanguageType.Japanese;
            }
        }

        // The boot reads both: the system wordings of Resources/data (StringTable's own fields, before any download)
        // and the language zip the resource server makes of ServerResources/JapaneseLanguage (every id by name or number).
        [Fact]
        public void SystemWordingsAndTheServedLanguageZipAreBothRead()
        {
            StringTable.SystemWordingDataLoad();
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Game.csproj"))) root = Path.GetDirectoryName(root);
            byte[] zip = GameServer.ResourceFiles.Zip(Path.Combine(root, "ServerResources", "JapaneseLanguage"));
            MasterDataWriter.Run(GlobalResourceLoader.LoadMultilingualData(null, new ZipFile(new MemoryStream(zip)), null, p => { }));

            Assert.Equal("通信エラーが発生しました。通信環境の良い場所で再度お試しください。", StringTable.SystemUI1);
            Assert.Equal("キャラクターをリセットしました。", StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_RESULT_SUCCESS));
            Assert.Equal("{0} さんが入りました。", StringTable.GetStringTable(1110));
        }
    }
}
