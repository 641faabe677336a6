// Values from 0 index GameMaster's Paintjobs array; none never does.
public enum Paintjob { none = -1 };
