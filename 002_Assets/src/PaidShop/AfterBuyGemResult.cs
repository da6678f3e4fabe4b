namespace PaidShop
{
/// <summary>
/// 購入後のジェム残数（マイナスは不足分）
/// </summary>
public struct AfterBuyGemResult
{
    // 購入できるか
    public bool isEnough;

    // 購入後の無償ジェム
    public int remainFreeGem;

    // 購入後の有償ジェム
    public int remainPaidGem;
}
}
