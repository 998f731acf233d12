-- Seed for the start and the tests: one unit (yhid Y01, dwid D01), two staff, and the interface settings
-- (dm_xtgl_iosetting) that point every remote system at the stand-in server stubs/RemoteStandIn on 127.0.0.1:8099.
INSERT INTO dm_xtgl_dwdm (yhid, dwid, mc, xzjb, dqid, xzdqid) VALUES ('Y01', 'D01', '测试妇幼保健院', 5, '110101', '110101');
INSERT INTO dm_xtgl_xzdq (yhid, dqid, arrdqid, dqfhmc) VALUES ('Y01', '110101', '110000,110100,110101', '示例省示例市东城区');
INSERT INTO dm_xtgl_dw_rydm (yhid, ryid, xm, dwid) VALUES ('Y01', 'R01', '张医生', 'D01'), ('Y01', 'R02', '李检验', 'D01');
INSERT INTO dm_xtgl_iosetting (yhid, dwid, iotype, ioprop, ioname, ioaddress, zt) VALUES
('Y01', 'D01', 'http', 'HISPatien', '就诊病人接口', 'http://127.0.0.1:8099/his/HISPatien', 0),
('Y01', 'D01', 'http', 'HisResultLoad', '通用结果提取接口', 'http://127.0.0.1:8099/his/HisResultLoad', 0),
('Y01', 'D01', 'http', 'LISBARCODE', 'LIS条码创建接口', 'http://127.0.0.1:8099/his/LISBARCODE', 0),
('Y01', 'D01', 'http', 'LISBARDELETE', 'LIS条码删除', 'http://127.0.0.1:8099/his/LISBARDELETE', 0),
('Y01', 'D01', 'http', 'LISDATALOAD', 'LIS结果手动获取', 'http://127.0.0.1:8099/his/LISDATALOAD', 0),
('Y01', 'D01', 'http', 'Other', 'HIS婚检孕优开单二次接口', 'http://127.0.0.1:8099/his/Other', 0),
('Y01', 'D01', 'http', 'HISOther', 'HIS其他触发接口', 'http://127.0.0.1:8099/his/HISOther', 0),
('Y01', 'D01', 'http', 'HISCreatPatien', 'HIS在线建卡', 'http://127.0.0.1:8099/his/HISCreatPatien', 0),
('Y01', 'D01', 'http', 'HISDepartment', 'HIS科室清单接口', 'http://127.0.0.1:8099/his/HISDepartment', 0),
('Y01', 'D01', 'http', 'HISDoctor', 'HIS医生清单接口', 'http://127.0.0.1:8099/his/HISDoctor', 0),
('Y01', 'D01', 'http', 'HISPriceList', 'HIS收费项目接口', 'http://127.0.0.1:8099/his/HISPriceList', 0),
('Y01', 'D01', 'http', 'WxMsgPush', '小程序消息推送', 'http://127.0.0.1:8099/his/WxMsgPush', 0),
('Y01', 'D01', 'http', 'gsm', '短信网关', 'http://127.0.0.1:8099/his/gsm', 0),
('Y01', 'D01', 'http', 'LASCIMG', '两癌报告下载', 'http://127.0.0.1:8099/files/', 0),
('Y01', 'D01', 'http', 'XsescWrite', '新筛数据写入回写接口', 'http://127.0.0.1:8099/his/XsescWrite', 0),
('Y01', 'D01', 'http', 'XsescUpload', '新筛数据提取回写接口', 'http://127.0.0.1:8099/his/XsescUpload', 0);
