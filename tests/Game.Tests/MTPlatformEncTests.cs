/*
 * Checks that MTPlatformEnc.Encrypt output differs from its input and decrypts back to it, and
 * that Decrypt gives an empty string for text that is not a cipher.
 */
using Xunit;

public class MTPlatformEncTests
{
    [Fact]
    public void EncryptedEventDecryptsBackToTheSameText()
    {
        string sealedText = MTPlatformEnc.Encrypt("{\"sku\":\"gold_60\",\"price\":6}");
        Assert.NotEqual("{\"sku\":\"gold_60\",\"price\":6}", sealedText);
        Assert.Equal("{\"sku\":\"gold_60\",\"price\":6}", MTPlatformEnc.Decrypt(sealedText));
    }

    [Fact]
    public void DecryptOfTextThatIsNoCipherGivesEmpty()
    {
        Assert.Equal("", MTPlatformEnc.Decrypt("not base64 at all!"));
    }
}
