/*
 * Runs a scan and hands each page to subscribers as an image file. startScannerAsync first calls
 * checkDefault, which reads the device list, finds the device named through setDevice, and builds
 * ScanOptions from the DeviceOption given to setDeviceOptions or a new default one.
 * ProcessImagesAsync then saves each page to the work path and raises TransferImage per page, then
 * once more to mark the end. Problems in checkDefault are reported by message boxes rather than
 * exceptions.
 */
using NAPS2.Scan;
using NAPS2.Images.Gdi;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;
using NAPS2.Images;
using System.Windows.Forms;

namespace LorroLor.src
{
    internal class Scanner
    {
        private String _deviceName;

        private ScanController _controller;

        private List<ScanDevice> _devices;

        private ScanDevice _choseDevice = null;

        private ScanOptions _scanOptions;

        private DeviceOption _deviceOption;

        /// <summary>
        /// Raised once per saved page with the bare file name and IsFinish false, then once at the
        /// end with an empty name and IsFinish true.
        /// </summary>
        public EventHandler<ScanImgEventArgs> TransferImage;

        public Scanner(Form form)
        {
            var scanningContext = new ScanningContext(new GdiImageContext());

            _controller = new ScanController(scanningContext); //初始化 ScanController 变量
        }

        public Scanner setConfig() 
        {
            return this;
        }

        public async Task<List<String>> listDevices()
        {
            var deviceNames = new List<String>();
            // The list is kept in _devices because checkDefault searches it by name right after
            // calling this method.
            _devices = await _controller.GetDeviceList();
 
            foreach (var item in _devices)
            {
                if(item != null && !String.IsNullOrEmpty(item.Name))
                {
                    //把获取链表中所有的扫描仪型号塞到 deviceNames 链表中
                    deviceNames.Add(item.Name);
                }
            }
            return deviceNames;
        }

        //绑定默认扫描仪
        public void setDevice(String deviceName)
        {
            _deviceName = deviceName;
        }

        private async Task checkDefault() 
        {
            // Cleared first so a failed check never scans with options left from an earlier run.
            _scanOptions = null;
            var  deviceNames =  await listDevices();

            if(deviceNames==null || deviceNames.Count == 0)
            {
                MessageBox.Show("没有找到设备");
                return;
            }

            if(_deviceName==null)
            {
                MessageBox.Show("没有选择设备");
                return;
            }

            // No break, so if two devices share the chosen name the last one wins.
            _choseDevice = null;
            foreach (var item in _devices)
            {
                if (item != null && !String.IsNullOrEmpty(item.Name))
                {
                    if(item.Name ==_deviceName)
                    {
                        _choseDevice = item;
                    }    
                }
            }
            // Every early return leaves _scanOptions null, so startScannerAsync scans nothing.
            if (_choseDevice == null)
            {
                MessageBox.Show("没有找到设备,请重新配置");
                return;
            }

            if( _deviceOption == null )
            {
                // The default object is kept in the field, so later runs reuse it until
                // setDeviceOptions replaces it.
                _deviceOption = new DeviceOption();
            }

            // AutoDeskew is on only when the option equals 1, while FlipDuplexedPages is on for
            // any nonzero value, so a value of 2 turns on flipping but not deskew.
            _scanOptions = new ScanOptions
            {
                Device = _choseDevice,
                // 设置项
                PaperSource = _deviceOption.getScanPaperSource(),
                PageSize = _deviceOption.getScanPageSize(),
                Dpi = _deviceOption.Dpi,
                AutoDeskew = _deviceOption.AutoDeskew == 1,
                RotateDegrees = _deviceOption.RotateDegrees,
                FlipDuplexedPages = _deviceOption.FlipDuplexedPages != 0,
                ScaleRatio = _deviceOption.ScaleRatio
            };
        }

        public void setDeviceOptions(DeviceOption opt)
        {
            Console.WriteLine("setDeviceOptions:"+ opt);
             _deviceOption = opt;
        }


        public async Task ProcessImagesAsync(ScanController controller, ScanOptions options)
        {
            var enumerator = new ScanEnumerator(controller, options);
            try
            {
                Console.WriteLine("##ProcessImagesAsync");
                // With null options this ends at once, so only the finish notification is
                // raised.
                while (await enumerator.MoveNextAsync())
                {
                    var image = enumerator.Current;
                    // 在这里处理每次迭代的图像
                    PathUtil pathUtil = new PathUtil();
                    String exPath = pathUtil.getWorkPath();
                    String imgName = pathUtil.getTmpImg();
                    // The image is written under the work path, but only imgName goes into the
                    // event, so receivers get a name relative to that path.
                    String fileName = Path.Combine(exPath,imgName);
                    image.Save(fileName);
                    if (TransferImage != null)
                    {
                        TransferImage(this, new ScanImgEventArgs(imgName, false));
                    }

                    Console.WriteLine("@@@@#####" + fileName);
                }
            }
            finally
            {
                Console.WriteLine("##ProcessImagesAsync DisposeAsync");
                // Being in finally, the finish notification goes out even when scanning or saving
                // throws, and it is raised before the enumerator is disposed.
                TransferImage?.Invoke(this, new ScanImgEventArgs("", true));
                await enumerator.DisposeAsync();
            }
        }

        //启动扫描
        public async Task startScannerAsync()
        {
            await checkDefault();

            try
            {
                // Exceptions from the scan are shown in a message box and not rethrown, so the
                // returned task completes normally.
                await ProcessImagesAsync(_controller, _scanOptions);
            }catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
