// The daily bonus boxes: Null is an unopened box, Gold, then the tools in M_Tool_Type order
// (PopupBonus: (M_Tool_Type)(Type - 2); DailyBonus: BoxIcons[(int)Type]).
public enum BonusType
{
    Null = 0,
    Gold = 1,
    Tool_Hammer = 2,
    Tool_FlyBroom = 3,
    Tool_MagicCap = 4,
    Tool_ExchangeItems = 5,
    Tool_ResetAllItems = 6,
}
