// Rounds count Ammo; a Battery drains Capacity and shows it against MaxCapacity.
public enum FiringType { Rounds, Battery };
