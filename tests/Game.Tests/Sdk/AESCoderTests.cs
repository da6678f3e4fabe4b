using Xunit;

namespace Game.Tests.Sdk
{
    // The platform SDK wraps its request bodies with AESCoder (NorvelinSDK AESKey).
    public class AESCoderTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTheText()
        {
            string key = "0123456789abcdefXYZ";
            string sealedText = AESCoder.AESEncrypt("{\"userid\":42}", key);

            Assert.NotEqual("{\"userid\":42}", sealedText);
            Assert.Equal("{\"userid\":42}", AESCoder.AESDecrypt(sealedText, key));
        }

        [Fact]
        public void KeyShorterThanSixteenGivesEmpty()
        {
            Assert.Equal(string.Empty, AESCoder.AESEncrypt("abc", "short"));
            Assert.Null(AESCoder.AESEncrypt("", "0123456789abcdef"));
        }
    }
}
