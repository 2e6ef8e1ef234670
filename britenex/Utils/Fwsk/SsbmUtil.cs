using System;
using System.IO;

namespace britenex.Utils.Fwsk
{
    /// <summary>
    /// 税收编码库导入开票软件: 编码库文件放入开票软件的 Bin 目录(cc3268.dll 所在目录)，开票软件启动时读取
    /// </summary>
    class SsbmUtil
    {
        public delegate void ImportFinishDelegate(int ProgressMax, int ProgressCur, string message);

        /// <summary>
        /// 导入进度
        /// </summary>
        public event ImportFinishDelegate OnImportFinishEvent;

        public void StartImport(string dllPath, string file)
        {
            if (!File.Exists(dllPath))
            {
                throw new FileNotFoundException("开票软件未安装", dllPath);
            }
            Progress(2, 0, "税收编码导入中");
            File.Copy(file, Path.Combine(Path.GetDirectoryName(dllPath), Path.GetFileName(file)), true);
            Progress(2, 2, "税收编码导入完成");
        }

        private void Progress(int max, int cur, string message)
        {
            if (OnImportFinishEvent != null)
            {
                OnImportFinishEvent(max, cur, message);
            }
        }
    }
}
