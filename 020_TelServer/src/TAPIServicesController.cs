/*
 * Checks, starts and stops Windows services by name and reports every outcome through message
 * boxes from Util. rebootService is the entry point. It checks that the name exists, then asks
 * serviceIsRunning and calls stopService or startService. Each of those makes its own
 * ServiceController, reads the current status, acts only from the matching state and then blocks
 * until the target state is reached. printServiceList only writes each installed service name to
 * the console.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace TelServer
{
    class TAPIServicesController
    {
        Util mUtil;

        public TAPIServicesController()
	    {
		    this.mUtil = new Util();
	    }

        public void printServiceList()
        {
            ServiceController[] services = ServiceController.GetServices();

            for (int index = 0; index < services.Length; ++index)
                Console.WriteLine(string.Format("services[{0}] : {1}", index, services[index].ServiceName));
        }

        /// <summary>
        /// 해당 서비스가 존재하는지 확인
        /// </summary>
        public bool serviceExists(string ServiceName)
        {
	        // string.Equals is ordinal and case-sensitive, so a name differing only in letter case
	        // is reported as missing.
	        return ServiceController.GetServices().Any<ServiceController>(serviceController => serviceController.ServiceName.Equals(ServiceName));  
        }

        /// <summary>
        /// 서비스 상태에 따라 서비스를 시작 혹은 중지시킴
        /// </summary>
        public void rebootService(string ServiceName)
        {
            if (this.serviceExists(ServiceName))
            {

                // This toggles rather than restarts. A running service is only stopped. Any other
                // state, such as Stopped or Paused, goes to startService, which acts only on
                // Stopped.
                if (this.serviceIsRunning(ServiceName))
		        {
			        this.stopService(ServiceName);
                }
		        else
                {
			        this.startService(ServiceName);
		        }
		        
            }
            else
	        {
		        this.mUtil.showMessageBox(string.Format("[TAPI Services] 해당 서비스[{0}]가 존재하지 않습니다.", ServiceName), "TAPI 서비스 오류");
	        }
        }

        /// <summary>
        /// 해당 서비스가 실행중인지 확인
        /// </summary>
        public bool serviceIsRunning(string ServiceName)
        {
	        try
	        {
		        // Reading Status queries the service manager. For a name it cannot open, this
		        // throws, and the exception lands in the catch below.
		        ServiceController serviceController = new ServiceController()
		        {
			        ServiceName = ServiceName
		        };
		        if (serviceController.Status == ServiceControllerStatus.Running)
			        return true;
		        return false;
	        }
	        catch (Exception ex)
	        {
                // Returning false after the message makes rebootService treat the service as not
                // running and call startService.
                this.mUtil.showMessageBox(string.Format("[TAPI Services] 해당 서비스[{0}]가 존재하지 않습니다.\n\n{1}", ServiceName, ex.Message), "TAPI 서비스 오류");
		        return false;
	        }
        }

        /// <summary>
        /// 해당 서비스를 시작
        /// </summary>
        public void startService(string ServiceName)
        {
	        ServiceController serviceController = new ServiceController();
	        serviceController.ServiceName = ServiceName;

            // This message reports the status read before any action is taken.
            this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스 상태가 현재 [{1}](으)로 설정되었습니다.", ServiceName, serviceController.Status.ToString()), "TAPI 서비스 오류");
	        // Only Stopped leads to a start. A Paused or pending service also gets the "already
	        // running" message.
	        if (serviceController.Status == ServiceControllerStatus.Stopped)
	        {
                this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스 시작 중 ...", ServiceName), "TAPI 서비스 오류");
		        try
		        {
			        serviceController.Start();
			        // WaitForStatus has no timeout here, so this call blocks until the service
			        // reports Running. It refreshes Status, so the next message shows the new
			        // state.
			        serviceController.WaitForStatus(ServiceControllerStatus.Running);

                    this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스 상태가 이제 [{1}](으)로 설정되었습니다.", ServiceName, serviceController.Status.ToString()), "TAPI 서비스 오류");
		        }
		        catch (InvalidOperationException ex)
		        {
			        // Only InvalidOperationException is caught; other exceptions from Start or
			        // WaitForStatus propagate to the caller.
			        this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스를 시작할 수 없습니다.\\n\n {1}", ServiceName, ex.Message), "TAPI 서비스 오류");
		        }
	        }
	        else
	        {
                this.mUtil.showMessageBox(string.Format("[TAPI Services] 서비스 [{0}]이(가) 이미 실행 중입니다.", ServiceName), "TAPI 서비스 오류");
	        }
        }

        /// <summary>
        /// 해당 서비스를 중지
        /// </summary>
        public void stopService(string ServiceName)
        {
	        ServiceController serviceController = new ServiceController();
	        serviceController.ServiceName = ServiceName;

            this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스 상태가 현재 [{1}](으)로 설정되었습니다.", ServiceName, serviceController.Status.ToString()), "TAPI 서비스 오류");
	        // Only Running leads to a stop, which matches the branch rebootService takes.
	        if (serviceController.Status == ServiceControllerStatus.Running)
	        {
                this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스 중지 중 ...", ServiceName), "TAPI 서비스 오류");
		        try
		        {
			        serviceController.Stop();
			        // This blocks until the service reports Stopped, with no timeout.
			        serviceController.WaitForStatus(ServiceControllerStatus.Stopped);

                    this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스 상태가 이제 [{1}](으)로 설정되었습니다.", ServiceName, serviceController.Status.ToString()), "TAPI 서비스 오류");
		        }
		        catch (InvalidOperationException ex)
		        {
                    this.mUtil.showMessageBox(string.Format("[TAPI Services] [{0}] 서비스를 중지 할 수없습니다.\\n\n {1}", ServiceName, ex.Message), "TAPI 서비스 오류");
		        }
	        }
	        else
	        {
                // Reached for any state other than Running, including Paused and the pending
                // states, not only for a disabled service.
                this.mUtil.showMessageBox(string.Format("[TAPI Services] 서비스 [{0}]이(가) 이미 비활성화되어 있기 때문에 중지 할 수 없습니다.", ServiceName), "TAPI 서비스 오류");
	        }
        }
    }
}
