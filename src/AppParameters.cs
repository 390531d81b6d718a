/*
 * Holds an app's product and build settings as public static fields with initial values, plus the
 * enums that type them; nothing here reads or checks the values.
 */
using UnityEngine;

public static class AppParameters {
	
	/// <summary>
	/// With one member, this type can only name Development unless an integer is cast to it.
	/// </summary>
	public enum ReleaseType
	{
		Development,
	}
	
	public enum PlatformType
	{
		Android,
		iOS,
		WebPlayer,
		Windows,
		Mac,
		Linux,
		WindowsPhone8,
		WindowsStore8,
		BlackBerry
	}

	/// <summary>
	/// Nothing links this to PlatformType, so whoever sets one must keep the other consistent.
	/// </summary>
	public enum PlatformArchitecture
	{
		Android,
		iPhone,
		WebPlayer,
		WebPlayerStreamed,
		StandaloneWindows,
		StandaloneWindows64,
		StandaloneOSXIntel,
		StandaloneOSXIntel64,
		StandaloneOSXUniversal,
		StandaloneLinuxUniversal,
		StandaloneLinux,
		StandaloneLinux64,
		WP8Player,
		MetroPlayer,
		BB10
	}

	public enum DistributionPlatform
	{
		Default,
		GooglePlay,
		AmazonStore,
		SamsungAppStore
	}

	/// <summary>
	/// Default is last here, so default(TextureCompression) is PVRTC, not Default.
	/// </summary>
	public enum TextureCompression
	{
		PVRTC,
		DXT,
		ATC,
		ETC,
		Generic,
		Default
	}

	/// <summary>
	/// These fields are public and not readonly, so any code can reassign them at runtime.
	/// </summary>
	public static string CurrentAppProductName = "Drible";

	public static string CurrentAppBundleIdentifier = "com.rentelio.drible";

	public static string CurrentAppBundleVersion = "0.9.19";

	public static ReleaseType CurrentReleaseType = AppParameters.ReleaseType.Development;

	public static PlatformType CurrentPlatformType = AppParameters.PlatformType.Android;
	
	public static PlatformArchitecture CurrentPlatformArchitecture = AppParameters.PlatformArchitecture.Android;

	public static DistributionPlatform CurrentDistributionPlatform = AppParameters.DistributionPlatform.GooglePlay;

	public static TextureCompression CurrentTextureCompression = AppParameters.TextureCompression.Generic;
	
}
