// Splash types sit 10 entries after SplashSize (VFXController adds 10 to the splash value).
public enum PooledType { boom_small, boom_mid, boom_large, boom_goshDang, eProj_depthChargeExplosion, supestructureBoom, splash_small = 10, splash_medium, splash_large };
