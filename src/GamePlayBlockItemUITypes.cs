/*
 * The kinds of UI element a tutorial may block or point at.
 */
public enum GamePlayBlockItemUITypes
{
    CountWorkersText,
    PanelActionBackButton,
    PanelActionButton,
    PanelActionRebuildButton,
    PanelActionUpgradeButton,
    PanelActionWorkButton,
    PanelCapacity,
    PanelLevelState,
    PanelResourceCoins,
    PanelSellButton,
    PanelSellItemSoldAllButton,
    PanelSellOkButton,
    PanelSellSlotButton,
    PanelSellSoldSum,
    VoidHighlightChecker
}
