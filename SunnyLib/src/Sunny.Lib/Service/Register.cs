/*
 * Installs, removes, configures and controls Windows services. Install and removal go through the
 * Service Control Manager by P/Invoke into advapi32, in a fixed order. Each opens the manager on
 * the local machine, creates or opens a service handle, acts on it, then closes the service handle
 * before the manager handle. The start type is read and written directly in the service's key
 * under HKEY_LOCAL_MACHINE, while starting, stopping and pausing use ServiceController. The SCM
 * and ServiceController methods report failure as false; the registry methods can throw, for
 * example when access is denied.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32;
using System.ServiceProcess;

namespace Sunny.Lib
{
    /// <summary>
    /// The uint constants are Win32 access masks, service types, start types, error-control modes
    /// and config levels passed unchanged to the imported functions. Each combined mask is an OR of
    /// single bits. For example, SC_MANAGER_ALL_ACCESS = 0xF0000 | 0x3F = 0xF003F, and
    /// SERVICE_ALL_ACCESS = 0xF0000 | 0x1FF = 0xF01FF. Strings marshal as ANSI by default, which
    /// matches the CreateServiceA entry point.
    /// </summary>
    public  class Register
    {
        /// <summary>
        /// 是否有权限
        /// </summary>
        public const uint STANDARD_RIGHTS_REQUIRED = 0xF0000;

        /// <summary>
        /// 是否有权限连接
        /// </summary>
        public const uint SC_MANAGER_CONNECT = 0x00001;

        /// <summary>
        /// 是否有权限建立
        /// </summary>
        public const uint SC_MANAGER_CREATE_SERVICE = 0x00002;

        /// <summary>
        /// 是否有权限枚举
        /// </summary>
        public const uint SC_MANAGER_ENUMERATE_SERVICE = 0x00004;

        /// <summary>
        /// 是否有权限锁住
        /// </summary>
        public const uint SC_MANAGER_LOCK = 0x00008;

        /// <summary>
        /// 是否有足够权限查询锁住状态
        /// </summary>
        public const uint SC_MANAGER_QUERY_LOCK_STATUS = 0x00010;

        /// <summary>
        /// 是否有足够权限修改启动
        /// </summary>
        public const uint SC_MANAGER_MODIFY_BOOT_CONFIG = 0x00020;

        /// <summary>
        /// 是否有足够权限服务控制
        /// </summary>
        public const uint SC_MANAGER_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED |
                                                    SC_MANAGER_CONNECT |
                                                    SC_MANAGER_CREATE_SERVICE |
                                                    SC_MANAGER_ENUMERATE_SERVICE |
                                                    SC_MANAGER_LOCK |
                                                    SC_MANAGER_QUERY_LOCK_STATUS |
                                                    SC_MANAGER_MODIFY_BOOT_CONFIG);

        /// <summary>
        /// 是否允许配置
        /// </summary>
        public const uint SERVICE_QUERY_CONFIG = 0x00001;

        /// <summary>
        /// 是否允许设置配置
        /// </summary>
        public const uint SERVICE_CHANGE_CONFIG = 0x00002;

        /// <summary>
        /// 是否允许状态查询
        /// </summary>
        public const uint SERVICE_QUERY_STATUS = 0x00004;

        /// <summary>
        /// 是否允许枚举
        /// </summary>
        public const uint SERVICE_ENUMERATE_DEPENDENTS = 0x00008;

        /// <summary>
        /// 是否允许启动
        /// </summary>
        public const uint SERVICE_START = 0x00010;

        /// <summary>
        /// 是否允许停止
        /// </summary>
        public const uint SERVICE_STOP = 0x00020;

        /// <summary>
        /// 是否允许暂停和继续
        /// </summary>
        public const uint SERVICE_PAUSE_CONTINUE = 0x00040;

        /// <summary>
        /// 是否允许暂停
        /// </summary>
        public const uint SERVICE_INTERROGATE = 0x00080;

        /// <summary>
        /// 是否允许自定义控件
        /// </summary>
        public const uint SERVICE_USER_DEFINED_CONTROL = 0x00100;

        /// <summary>
        /// 是否允许全访问
        /// </summary>
        public const uint SERVICE_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED |
                                                    SERVICE_QUERY_CONFIG |
                                                    SERVICE_CHANGE_CONFIG |
                                                    SERVICE_QUERY_STATUS |
                                                    SERVICE_ENUMERATE_DEPENDENTS |
                                                    SERVICE_START |
                                                    SERVICE_STOP |
                                                    SERVICE_PAUSE_CONTINUE |
                                                    SERVICE_INTERROGATE |
                                                    SERVICE_USER_DEFINED_CONTROL);

        /* Service Types (Bit Mask) */
        /// <summary>
        /// 文件系统驱动程序
        /// </summary>
        public const uint SERVICE_KERNEL_DRIVER = 0x00000001;

        /// <summary>
        /// 文件系统驱动程序
        /// </summary>
        public const uint SERVICE_FILE_SYSTEM_DRIVER = 0x00000002;

        /// <summary>
        /// 探测是否为适配器程序
        /// </summary>
        public const uint SERVICE_ADAPTER = 0x00000004;

        /// <summary>
        /// 看是否支持识别设备程序
        /// </summary>
        public const uint SERVICE_RECOGNIZER_DRIVER = 0x00000008;

        /// <summary>
        /// 指定驱动程序
        /// </summary>
        public const uint SERVICE_DRIVER = (SERVICE_KERNEL_DRIVER |
                                                    SERVICE_FILE_SYSTEM_DRIVER |
                                                    SERVICE_RECOGNIZER_DRIVER);

        /// <summary>
        /// 针对不同服务设置拉起多个exe
        /// </summary>
        public const uint SERVICE_WIN32_OWN_PROCESS = 0x00000010;

        /// <summary>
        /// 针对所有服务设置拉起一个的exe
        /// </summary>
        public const uint SERVICE_WIN32_SHARE_PROCESS = 0x00000020;

        /// <summary>
        /// 指定服务在W2K/XP标准模式
        /// </summary>
        public const uint SERVICE_WIN32 = (SERVICE_WIN32_OWN_PROCESS |
                                                    SERVICE_WIN32_SHARE_PROCESS);

        /// <summary>
        /// 是否允许同桌面交互
        /// </summary>
        public const uint SERVICE_INTERACTIVE_PROCESS = 0x00000100;

        /// <summary>
        /// 联合服务选项用于安装程序
        /// </summary>
        public const uint SERVICE_TYPE_ALL = (SERVICE_WIN32 |
                                                    SERVICE_ADAPTER |
                                                    SERVICE_DRIVER |
                                                    SERVICE_INTERACTIVE_PROCESS);

        /* Start Type */
        /// <summary>
        /// 指定任何加载程序启动服务
        /// </summary>
        public const uint SERVICE_BOOT_START = 0x00000000;

        /// <summary>
        /// 在核心初始化期间启动服务由IoInitSystem设置
        /// </summary>
        public const uint SERVICE_SYSTEM_START = 0x00000001;

        /// <summary>
        /// 当进程管理器开始时启动服务
        /// </summary>
        public const uint SERVICE_AUTO_START = 0x00000002;

        /// <summary>
        /// 运行控制服务运行程序调用StartService；
        /// </summary>
        public const uint SERVICE_DEMAND_START = 0x00000003;

        /// <summary>
        /// 指明服务已不能开始
        /// </summary>
        public const uint SERVICE_DISABLED = 0x00000004;

        /* Error control type */
        /// <summary>
        /// 忽略错误
        /// </summary>
        public const uint SERVICE_ERROR_IGNORE = 0x00000000;

        /// <summary>
        /// 打印错误信息视图控制
        /// </summary>
        public const uint SERVICE_ERROR_NORMAL = 0x00000001;

        /// <summary>
        /// 打印错误信息视图控制
        /// </summary>
        public const uint SERVICE_ERROR_SEVERE = 0x00000002;

        /// <summary>
        /// 打印错误信息视图控制
        /// </summary>
        public const uint SERVICE_ERROR_CRITICAL = 0x00000003;

        /* 服务选项 */
        /// <summary>
        /// 设置服务描述内容
        /// </summary>
        public const uint SERVICE_CONFIG_DESCRIPTION = 0x00000001;

        /// <summary>
        /// 设置服务失败后内容
        /// </summary>
        public const uint SERVICE_CONFIG_FAILURE_ACTIONS = 0x00000002;

        /// <summary>
        /// scm开放服务的操作
        /// </summary>
        /// <param name="lpMachineName"></param>
        /// <param name="lpDatabaseName"></param>
        /// <param name="dwDesiredAccess"></param>
        /// <returns></returns>
        [DllImport("advapi32.dll")]
        public static extern System.IntPtr OpenSCManager(string lpMachineName, string lpDatabaseName, uint dwDesiredAccess);

        /// <summary>
        /// 建立服务的操作
        /// </summary>
        /// <param name="hSCManager"></param>
        /// <param name="lpServiceName"></param>
        /// <param name="lpDisplayName"></param>
        /// <param name="dwDesiredAccess"></param>
        /// <param name="dwServiceType"></param>
        /// <param name="dwStartType"></param>
        /// <param name="dwErrorControl"></param>
        /// <param name="lpBinaryPathName"></param>
        /// <param name="lpLoadOrderGroup"></param>
        /// <param name="lpdwTagId"></param>
        /// <param name="lpDependencies"></param>
        /// <param name="lpServiceStartName"></param>
        /// <param name="lpPassword"></param>
        /// <returns></returns>
        [DllImport("advapi32.dll", EntryPoint = "CreateServiceA")]
        public static extern System.IntPtr CreateService(IntPtr hSCManager,
                                            string lpServiceName,
                                            string lpDisplayName,
                                            uint dwDesiredAccess,
                                            uint dwServiceType,
                                            uint dwStartType,
                                            uint dwErrorControl,
                                            string lpBinaryPathName,
                                            string lpLoadOrderGroup,
                                            System.IntPtr lpdwTagId,
                                            string lpDependencies,
                                            string lpServiceStartName,
                                            string lpPassword);

        /// <summary>
        /// 开始服务操作
        /// </summary>
        /// <param name="hSCManager"></param>
        /// <param name="lpServiceName"></param>
        /// <param name="dwDesiredAccess"></param>
        /// <returns></returns>
        [DllImport("advapi32.dll")]
        public static extern System.IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

        /// <summary>
        /// 删除的操作
        /// </summary>
        /// <param name="hService"></param>
        /// <returns></returns>
        [DllImport("advapi32.dll")]
        public static extern bool DeleteService(System.IntPtr hService);

        /// <summary>
        /// 关闭服务的操作
        /// </summary>
        /// <param name="hSCObject"></param>
        /// <returns></returns>
        [DllImport("advapi32.dll")]
        public static extern bool CloseServiceHandle(IntPtr hSCObject);

        /// <summary>
        /// 服务选项的操作
        /// </summary>
        /// <param name="hService"></param>
        /// <param name="dwInfoLevel"></param>
        /// <param name="lpInfo"></param>
        /// <returns></returns>
        [DllImport("advapi32.dll")]
        public static extern bool ChangeServiceConfig2(IntPtr hService, uint dwInfoLevel, ref string lpInfo);

        /// <summary>
        /// 注册服务
        /// </summary>
        /// <param name="path"></param>
        /// <param name="serverName"></param>
        /// <param name="disName"></param>
        /// <param name="discription"></param>
        /// <param name="runTye"></param>
        /// <returns>true=成功,false=失败</returns>
        public static bool RegistService(string path, string serverName, string disName, string discription, uint runTye)
        {
            // Stays false unless the service was created and its description was also set, so a
            // created service whose description call fails still reports false.
            bool boolReturn = false;

            IntPtr hSCManager = System.IntPtr.Zero;
            IntPtr hService = System.IntPtr.Zero;

            // Full manager access is requested because creating a service needs the create-service
            // right; without administrator rights this returns zero. A null database name selects
            // the active services database.
            hSCManager = Register.OpenSCManager(System.Environment.MachineName, null, Register.SC_MANAGER_ALL_ACCESS);

            if (hSCManager != System.IntPtr.Zero)
            {
                // The service type is own-process ORed with interactive, 0x10 | 0x100 = 0x110.
                // runTye is the start type, one of the SERVICE_*_START values such as
                // SERVICE_AUTO_START = 2, and path is the binary command line. The null load-order
                // group, dependencies and account name keep the defaults, which run the service as
                // LocalSystem.
                hService = Register.CreateService(hSCManager, serverName, disName, Register.SERVICE_ALL_ACCESS,
                                                        Register.SERVICE_WIN32_OWN_PROCESS | Register.SERVICE_INTERACTIVE_PROCESS,
                                                        runTye, Register.SERVICE_ERROR_NORMAL, path, null,
                                                        System.IntPtr.Zero, null, null, null);

                // A zero handle means creation failed, for example because a service with that
                // name already exists. The result then stays false and only the manager handle is
                // closed.
                if (hService != System.IntPtr.Zero)
                {
                    //添加描述信息
                    boolReturn = Register.ChangeServiceConfig2(hService, Register.SERVICE_CONFIG_DESCRIPTION, ref discription);

                    //清理
                    Register.CloseServiceHandle(hService);
                    hService = System.IntPtr.Zero;
                }
                // The manager handle is closed last, after the service handle that was obtained
                // through it.
                Register.CloseServiceHandle(hSCManager);
                hSCManager = System.IntPtr.Zero;
            }

            return boolReturn;
        }

        /// <summary>
        /// 删除服务
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns>true=成功,false=失败</returns>
        public static bool UnRegistService(string serverName)
        {
            bool boolReturn = false;

            IntPtr hSCManager = System.IntPtr.Zero;
            IntPtr hService = System.IntPtr.Zero;

            // The same manager-then-service handle order as RegistService, with full manager
            // access on the local machine.
            hSCManager = Register.OpenSCManager(System.Environment.MachineName, null, Register.SC_MANAGER_ALL_ACCESS);

            if (hSCManager != System.IntPtr.Zero)
            {
                // SERVICE_ALL_ACCESS includes the DELETE right that DeleteService needs. A zero
                // handle, for example for an unknown name, leaves the result false.
                hService = Register.OpenService(hSCManager, serverName, Register.SERVICE_ALL_ACCESS);

                if (hService != System.IntPtr.Zero)
                {
                    // DeleteService only marks the service for deletion. The SCM removes it once
                    // it has stopped and every open handle is closed, so closing hService below is
                    // part of completing the removal.
                    boolReturn = Register.DeleteService(hService);

                    Register.CloseServiceHandle(hService);
                    hService = System.IntPtr.Zero;
                }
                Register.CloseServiceHandle(hSCManager);
                hSCManager = System.IntPtr.Zero;
            }
            return boolReturn;
        }

        #region 修改获取服务类型

        /// <summary>
        /// 修改是否自动启动
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="runType"></param>
        /// <returns></returns>
        public static bool ChangeServiceRunType(string serverName, int runType)
        {
            RegistryPermission registryPermission = new RegistryPermission(RegistryPermissionAccess.AllAccess, "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + serverName);
            try
            {
                #region registry operator
                // The start type is the Start value of the service's key under
                // SYSTEM\CurrentControlSet\Services. Opening it writable needs administrator
                // rights and otherwise throws rather than returning false.
                RegistryKey openRegKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + serverName, true);
                // A null key means no service of that name is registered.
                if (openRegKey != null)
                {
                    // An int is stored as a REG_DWORD, using the same numbers as the
                    // SERVICE_*_START constants: for example, 2 for automatic, 3 for manual and 4
                    // for disabled.
                    openRegKey.SetValue("Start", runType);
                    openRegKey.Close();
                }
                #endregion

                // openRegKey keeps its reference after Close, so this reports whether the key was
                // found and written.
                return openRegKey != null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// 获取服务的运行类型
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static string GetServiceRunType(string serverName)
        {
            // Stays empty when the service key does not exist.
            string str = "";
            RegistryPermission registryPermission = new RegistryPermission(RegistryPermissionAccess.AllAccess, "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\" + serverName);
            try
            {
                #region registry operator
                // Opened read-only, so reading needs less access than ChangeServiceRunType.
                RegistryKey openRegKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\" + serverName, false);
                if (openRegKey != null)
                {
                    // The DWORD comes back as a boxed int and becomes its decimal text, for
                    // example "3" for a demand-start service.
                    str = openRegKey.GetValue("Start").ToString();
                    openRegKey.Close();
                }
                #endregion
            }
            finally
            {
            }
            // Callers get "" for an unknown service and the numeric start type as text otherwise.
            return str;
        }

        #endregion

        #region service controller operator

        /// <summary>
        /// 关闭服务
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static bool StopService(string serverName)
        {
            // The constructor does not contact the service; the first Status read does, and it
            // throws for an unknown name, which the catch turns into false.
            ServiceController serviceController = new ServiceController(serverName);
            try
            {
                // Only a service that is neither stopped nor stopping is sent a stop request, so
                // stopping an already stopped service succeeds without doing anything.
                if (!serviceController.Status.Equals(ServiceControllerStatus.Stopped) &&
                     !serviceController.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    // Stop sends the request without waiting, and Refresh only reloads the cached
                    // status, so the service may still be StopPending when true is returned.
                    serviceController.Stop();
                    serviceController.Refresh();
                }
                return true;
            }
            catch
            {
                // Any exception, such as an unknown name, missing rights or a service that refuses
                // to stop, becomes false.
                return false;
            }
            finally
            {
                // Runs on both the success and failure paths, releasing the controller's handles.
                serviceController.Dispose();
            }
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static bool StartService(string serverName)
        {
            ServiceController serviceController = new ServiceController(serverName);
            try
            {
                // A service that is still stopping cannot be started, so the method first blocks,
                // with no timeout, until it reaches Stopped.
                if (serviceController.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                }
                if (serviceController.Status.Equals(ServiceControllerStatus.Stopped) ||
                            serviceController.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    // Start returns once the request is sent, so the service may still be
                    // StartPending afterwards.
                    serviceController.Start();
                    serviceController.Refresh();
                }
                // A paused or pausing service is resumed with Continue instead. A Running or
                // StartPending service passes both tests untouched and still returns true.
                if (serviceController.Status.Equals(ServiceControllerStatus.Paused) ||
                      serviceController.Status.Equals(ServiceControllerStatus.PausePending))
                {
                    serviceController.Continue();
                    serviceController.Refresh();
                }

                return true;
            }
            catch
            {
                // Any exception, such as an unknown name, missing rights or a refused control
                // request, becomes false.
                return false;
            }
            finally
            {
                // Runs on both the success and failure paths, releasing the controller's handles.
                serviceController.Dispose();
            }
        }

        /// <summary>
        /// 暂停服务
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public static bool PauseService(string serverName)
        {
            ServiceController serviceController = new ServiceController(serverName);
            try
            {
                // A service that is already paused or pausing is left alone and counts as success.
                if (!serviceController.Status.Equals(ServiceControllerStatus.Paused) &&
                      !serviceController.Status.Equals(ServiceControllerStatus.PausePending))
                {
                    // Pause throws when the service is not running or does not accept pause
                    // requests, which the catch turns into false.
                    serviceController.Pause();
                    serviceController.Refresh();
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Runs on both the success and failure paths, releasing the controller's handles.
                serviceController.Dispose();
            }
        }

        #endregion
    }
}
