// Values index MainMenuFlowController's ui array and are the traversers' MenuIDs.
public enum MainMenuState { main, campaign, controlScheme, levelSelect, options, askForTutorial };
