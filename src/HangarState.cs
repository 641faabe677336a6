// HangarFlowController steps through these by value: briefing is 2, runway 5 and fin 6.
public enum HangarState { initialCutscene, postActionReview, briefing, craftSelection, wingmanSelection, runway, fin, wingmanRun };
