/// <summary>
/// Values 0 to 2; adding 10 gives PooledType's splash_small to splash_large.
/// </summary>
public enum SplashSize { small, medium, large };
