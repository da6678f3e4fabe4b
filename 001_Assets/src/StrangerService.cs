/*
 * Decodes reward replies for social and review actions, and a check of which of those rewards
 * apply. The three gain replies each read only a 32-bit result code. The check reply reads two
 * flags and a third one only if the stream still has bytes.
 */
using System.Linq.Expressions;

public class FacebookGainResponse : ResponsePacket
{
    /// FACEBOOK_GAIN_***
    public ServerApiResult result;

    public FacebookGainResponse() { }

    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class GoogleReviewGainResponse : ResponsePacket 
{
    /// GOOGLE_REVIEW_***
    public ServerApiResult result;

    public GoogleReviewGainResponse() { }

    public override bool ReadResponse(BinaryInputStream response) 
    {
        result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class IosReviewGainResponse : ResponsePacket 
{
    /// IOS_REVIEW_***
    public ServerApiResult result;

    public IosReviewGainResponse() { }

    public override bool ReadResponse(BinaryInputStream response) 
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class FacebookGainCheckResponse : ResponsePacket
{
    public bool facebook;
    public bool google_review;
    /// <summary>
    /// Defaults to true so that a reply ending after the first two flags leaves this flag true.
    /// </summary>
    public bool ios_review = true;

    public FacebookGainCheckResponse() { }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.facebook = response.ReadBool();
        this.google_review = response.ReadBool();

        if (!response.EndOfStream())
        {
            this.ios_review = response.ReadBool();
        }

        return true;
    }
}
