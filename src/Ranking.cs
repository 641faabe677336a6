// F is 0 and the best rank 6: PlayerUIController picks rank mesh 6 - rank.
public enum Ranking { F, E, D, C, B, A, S };
