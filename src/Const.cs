/// <summary>
/// Holds compile-time settings shared across the client: a connection timeout, loading bar and
/// bullet tuning values, switches for debug, Lua bundle and Lua bytecode modes, asset and Lua temp
/// paths, paths used to run the protobuf compiler for Lua code, and the keys under which two battle
/// settings are stored.
/// </summary>
public class Const
{
    //连接服务器的时长
    public const int CONNECT_TIMEOUT = 10;
    public const float LOADING_BAR_SPEED = 0.5f;
    public const float BULLET_REACH_DISTANCE = 0.5f;

    public const string APP_NAME = "Throne of Swords";   //应用程序名称
    public const bool DEBUG_MODE = false;                       //调试模式-用于内部测试
    public const bool LUA_BUNDLE_MODE = true;                  //Lua代码AssetBundle模式

    public const bool EXAMPLE_MODE = true;                      //得到StreamingAssets目录下的资源
    public const string ASSET_PATH = "StreamingAssets";    //从AssetBundle直接得到文件，不解压
    public const string LUA_TEMP_PATH = "LuaTemp/";    //临时目录

    public const bool LUA_BYTE_MODE = false;                        //Lua字节码模式-默认关闭 
    public const string EXT_NAME = ".unity3d";    //素材扩展名

    public const string GAME_PROTO_FILE_PATH = "/Lua/3rd/pblua";
    public const string PROTOC_EXECUTE_PATH = "/usr/local/bin/protoc";
    /// <summary>
    /// Unlike PROTOC_EXECUTE_PATH, this value carries its own double-quote characters around the
    /// path.
    /// </summary>
    public const string PROTOC_GEN_PATH = "\"/Users/devuser/Downloads/protoc-gen-lua/plugin/protoc-gen-lua\"";

    /// <summary>
    /// Each key is a string name that the saved value is looked up by, so renaming one loses the
    /// previously stored setting.
    /// </summary>
    public class GameSettingKey {
        /// <summary>
        /// 战斗加速开关记录
        /// </summary>
        public const string BattleFastforwardKey="BATTLE_FASTFORWARD_SWITCH";

        /// <summary>
        /// 自动战斗开关记录
        /// </summary>
        public const string AutoSwitchKey="BATTLE_AUTO_SWITCH";
    }
}
