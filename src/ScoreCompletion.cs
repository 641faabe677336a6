// Values index ConversationManager's score flags and the objective chatter slots.
public enum ScoreCompletion { first, second, done };
