/*
 * Keeps hand-set colors and light intensities on one scene object, which Awake publishes as a
 * static instance that the static getters read. Weapon and crate colors are picked by rank with a
 * switch. Gun light values are found by reflection, using a field name built from a gun type and a
 * sky. Four static setters push a boxed value onto the light of the gun or sky manager, if that
 * manager exists. Each field carries a ColorClass group name; sky and gun light fields also carry
 * the name of the setter that accepts their type. A ColorHelper must have woken before any getter
 * is called.
 */
using UnityEngine;
using System.Reflection;


public class ColorHelper : MonoBehaviour {

    public static ColorHelper Instance
    {
        get { return instance; }
    }
    /// <summary>
    /// Weapon rank colors for GetWeaponColorByRank; color0 also serves every rank outside 1 to 3.
    /// </summary>
    [ColorClass("WeaponRankColor")]
    public Color color0;
    [ColorClass("WeaponRankColor")]
    public Color color1;
    [ColorClass("WeaponRankColor")]
    public Color color2;
    [ColorClass("WeaponRankColor")]
    public Color color3;


    /// <summary>
    /// Crate rank colors for GetCrateColorByRank, laid out the same way as the weapon colors.
    /// </summary>
    [ColorClass("CrateRankColor")]
    public Color cratecolor0;
    [ColorClass("CrateRankColor")]
    public Color cratecolor1;
    [ColorClass("CrateRankColor")]
    public Color cratecolor2;
    [ColorClass("CrateRankColor")]
    public Color cratecolor3;

    #region 灯光颜色
    #region 天空颜色
    /// <summary>
    /// Each sky field pairs the SkyColor group with the setter that takes its type: Color fields
    /// name ChangeSkyColor and float fields name ChangeSkyIntensit.
    /// </summary>
    [ColorClass("SkyColor", "ChangeSkyColor")]
    public Color dusk_color;
    [ColorClass("SkyColor", "ChangeSkyIntensit")]
    public float dusk_light_intensity;
    [ColorClass("SkyColor", "ChangeSkyColor")]
    public Color night_color;
    [ColorClass("SkyColor", "ChangeSkyIntensit")]
    public float night_light_intensity;
    [ColorClass("SkyColor", "ChangeSkyColor")]
    public Color day_color;
    [ColorClass("SkyColor", "ChangeSkyIntensit")]
    public float day_light_intensity;
    #endregion

    #region 枪灯光颜色 
    #region dusk枪灯光颜色
    /// <summary>
    /// Gun light fields follow the pattern type_sky_light_color and type_sky_light_intensity. The
    /// two lookup methods find them by building that exact name, so renaming a field breaks its
    /// lookup.
    /// </summary>
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color handgun_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float handgun_dusk_light_intensity;
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color machinegun_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float machinegun_dusk_light_intensity;
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color shotgun_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float shotgun_dusk_light_intensity;
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color gatling_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float gatling_dusk_light_intensity;
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color lighter_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float lighter_dusk_light_intensity;
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color ray_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float ray_dusk_light_intensity;
    [ColorClass("GunDuskColor", "ChangeGunColor")]
    public Color sniper_dusk_light_color;
    [ColorClass("GunDuskColor", "ChangeGunIntensit")]
    public float sniper_dusk_light_intensity;
    #endregion

    #region night枪灯光颜色
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color handgun_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float handgun_night_light_intensity;
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color machinegun_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float machinegun_night_light_intensity;
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color shotgun_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float shotgun_night_light_intensity;
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color gatling_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float gatling_night_light_intensity;
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color lighter_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float lighter_night_light_intensity;
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color ray_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float ray_night_light_intensity;
    [ColorClass("GunNightColor", "ChangeGunColor")]
    public Color sniper_night_light_color;
    [ColorClass("GunNightColor", "ChangeGunIntensit")]
    public float sniper_night_light_intensity;
    #endregion

    #region day枪灯光颜色
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color handgun_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float handgun_day_light_intensity;
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color machinegun_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float machinegun_day_light_intensity;
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color shotgun_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float shotgun_day_light_intensity;
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color gatling_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float gatling_day_light_intensity;
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color lighter_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float lighter_day_light_intensity;
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color ray_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float ray_day_light_intensity;
    [ColorClass("GunDayColor", "ChangeGunColor")]
    public Color sniper_day_light_color;
    [ColorClass("GunDayColor", "ChangeGunIntensit")]
    public float sniper_day_light_intensity;
    #endregion
    #endregion
    #endregion

    #region Button 颜色
    /// <summary>
    /// Button and mission colors carry only a group name and no setter.
    /// </summary>
    [ColorClass("BtnColor")]
    public Color crate_btn_press_color;
    [ColorClass("BtnColor")]
    public Color crate_btn_normal_color;
    #endregion


    #region 任务条颜色
    [ColorClass("MissionColor")]
    public Color mission_line_color_1;
    [ColorClass("MissionColor")]
    public Color mission_line_color_2;
    #endregion
    /// <summary>
    /// Set only by Awake. The static getters dereference it, so calling them before any ColorHelper
    /// has woken throws a null reference.
    /// </summary>
    private static ColorHelper instance;


    public static Color GetWeaponColorByRank(int rank)
    {
        // Ranks 1, 2 and 3 map to color1 to color3. Zero, negatives and anything above 3 fall
        // through to color0; for example, rank 7 returns color0.
        switch (rank)
        {
            case 1:
                return instance.color1;
            case 2:
                return instance.color2;
            case 3:
                return instance.color3;
            default:
                return instance.color0;
        }
    }

    public static Color GetCrateColorByRank(int rank)
    {
        // Same mapping as the weapon colors: for example, rank 2 gives cratecolor2 and rank -1
        // gives cratecolor0.
        switch (rank)
        {
            case 1:
                return instance.cratecolor1;
            case 2:
                return instance.cratecolor2;
            case 3:
                return instance.cratecolor3;
            default:
                return instance.cratecolor0;
        }
    }

    private void Awake()
    {
        // A ColorHelper that wakes later replaces the earlier one as the source for every static
        // lookup.
        instance = this;
    }

    public static Color GetColorByGunTypeAndSky(string type, string sky)
    {
        // For example, type "sniper" with sky "dusk" reads sniper_dusk_light_color. The lookup is
        // case-sensitive and only sees public instance fields. If no field matches, field is null
        // and the GetValue call throws.
        FieldInfo field = typeof(ColorHelper).GetField(type + "_" + sky + "_light_color",
                                        BindingFlags.Public
                                        | BindingFlags.Instance);
        return (Color)field.GetValue(instance);
    }

    public static float GetIntensityByGunTypeAndSky(string type, string sky)
    {
        // Builds the name the same way but with _light_intensity. The unboxing cast succeeds
        // because every field with that suffix is a float.
        FieldInfo field = typeof(ColorHelper).GetField(type + "_" + sky + "_light_intensity",
                                        BindingFlags.Public
                                        | BindingFlags.Instance);
        return (float)field.GetValue(instance);
    }

    /// <summary>
    /// The value arrives as object and must be a boxed Color, or the cast throws. The method does
    /// nothing while no GunLightManager instance exists or after it has been destroyed.
    /// </summary>
    public static void ChangeGunColor(object c)
    {
        if (GunLightManager.Instance)
        {
            GunLightManager.Instance.light.color = (Color)c;
        }
    }

    /// <summary>
    /// The value must be a boxed float. A boxed int or double throws InvalidCastException on
    /// unboxing, even though it could be converted.
    /// </summary>
    public static void ChangeGunIntensit(object d)
    {
        if (GunLightManager.Instance)
        {
            GunLightManager.Instance.light.intensity = (float)d;
        }
    }

    /// <summary>
    /// Same rules as ChangeGunColor, applied to the light of SkyColorManager.Instance.
    /// </summary>
    public static void ChangeSkyColor(object c)
    {
        if (SkyColorManager.Instance)
        {
            SkyColorManager.Instance.light.color = (Color)c;
        }
    }

    /// <summary>
    /// Same unboxing rule as ChangeGunIntensit: only a boxed float is accepted.
    /// </summary>
    public static void ChangeSkyIntensit(object d)
    {
        if (SkyColorManager.Instance)
        {
            SkyColorManager.Instance.light.intensity = (float)d;
        }
    }
}
