/*
 * The electronic scale maker's native library (dhplu.dll). dhSendPluDefault sends the PLU file
 * named in the .ini files beside the program to the scale and returns 0 on success;
 * getMessageByCode turns any other result code into a message for the user.
 */
using System.Runtime.InteropServices;

namespace BelleRel.lib
{
    class VALSABEXChen
    {
        [DllImport("dhplu.dll", EntryPoint = "dhSendPluDefault")]
        private static extern int nativeSendPluDefault();

        public static int dhSendPluDefault()
        {
            return nativeSendPluDefault();
        }

        public static string getMessageByCode(int code)
        {
            switch (code)
            {
                case 0:
                    return "下发成功";
                case 1:
                    return "配置文件缺失（dhip.ini、dhpluversion.ini 或 dhplupathname.ini）";
                case 2:
                    return "电子称IP地址为空";
                case 3:
                    return "PLU数据文件不存在";
                case 4:
                    return "PLU数据文件为空";
                case 5:
                    return "发送到电子称失败";
                default:
                    return "未知错误（代码：" + code + "）";
            }
        }
    }
}
