/*
 * What a client program sends with a project to publish to Central. A Thrift struct of the local
 * service: fields are numbered from 1 in the order written, a setter raises the field's __isset
 * flag, and WriteAsync sends only flagged fields.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;

namespace QualeRo
{
    internal class CentralProjectMetadata : TBase
    {
        private string _coordinateSystem;
        private BoundingBox _extents;
        private string _applicationKey;
        private string _applicationVersion;
        private string _projectVersion;
        private string _image;
        private List<CentralProjectFile> _files;

        public Isset __isset;
        public struct Isset
        {
            public bool coordinateSystem;
            public bool extents;
            public bool applicationKey;
            public bool applicationVersion;
            public bool projectVersion;
            public bool image;
            public bool files;
        }

        public string CoordinateSystem { get { return _coordinateSystem; } set { __isset.coordinateSystem = true; this._coordinateSystem = value; } }
        public BoundingBox Extents { get { return _extents; } set { __isset.extents = true; this._extents = value; } }
        public string ApplicationKey { get { return _applicationKey; } set { __isset.applicationKey = true; this._applicationKey = value; } }
        public string ApplicationVersion { get { return _applicationVersion; } set { __isset.applicationVersion = true; this._applicationVersion = value; } }
        public string ProjectVersion { get { return _projectVersion; } set { __isset.projectVersion = true; this._projectVersion = value; } }
        public string Image { get { return _image; } set { __isset.image = true; this._image = value; } }
        public List<CentralProjectFile> Files { get { return _files; } set { __isset.files = true; this._files = value; } }

        public async Task ReadAsync(TProtocol iprot, CancellationToken cancellationToken)
        {
            iprot.IncrementRecursionDepth();
            try
            {
                TField field;
                await iprot.ReadStructBeginAsync(cancellationToken);
                while (true)
                {
                    field = await iprot.ReadFieldBeginAsync(cancellationToken);
                    if (field.Type == TType.Stop)
                    {
                        break;
                    }

                    switch (field.ID)
                    {
                        case 1:
                            if (field.Type == TType.String) CoordinateSystem = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 2:
                            if (field.Type == TType.Struct)
                            {
                                BoundingBox _extents;
                                _extents = new BoundingBox();
                                await _extents.ReadAsync(iprot, cancellationToken);
                                Extents = _extents;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        case 3:
                            if (field.Type == TType.String) ApplicationKey = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 4:
                            if (field.Type == TType.String) ApplicationVersion = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 5:
                            if (field.Type == TType.String) ProjectVersion = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 6:
                            if (field.Type == TType.String) Image = await iprot.ReadStringAsync(cancellationToken);
                            else await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                        case 7:
                            if (field.Type == TType.List)
                            {
                                List<CentralProjectFile> _files;
                                {
                                    var _list0 = await iprot.ReadListBeginAsync(cancellationToken);
                                    _files = new List<CentralProjectFile>(_list0.Count);
                                    for (int _i0 = 0; _i0 < _list0.Count; ++_i0)
                                    {
                                        CentralProjectFile _elem0;
                                        _elem0 = new CentralProjectFile();
                                        await _elem0.ReadAsync(iprot, cancellationToken);
                                        _files.Add(_elem0);
                                    }
                                    await iprot.ReadListEndAsync(cancellationToken);
                                }
                                Files = _files;
                            }
                            else
                            {
                                await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            }
                            break;
                        default:
                            await TProtocolUtil.SkipAsync(iprot, field.Type, cancellationToken);
                            break;
                    }

                    await iprot.ReadFieldEndAsync(cancellationToken);
                }

                await iprot.ReadStructEndAsync(cancellationToken);
            }
            finally
            {
                iprot.DecrementRecursionDepth();
            }
        }

        public async Task WriteAsync(TProtocol oprot, CancellationToken cancellationToken)
        {
            oprot.IncrementRecursionDepth();
            try
            {
                var struc = new TStruct("CentralProjectMetadata");
                await oprot.WriteStructBeginAsync(struc, cancellationToken);
                if (CoordinateSystem != null && __isset.coordinateSystem)
                {
                    await oprot.WriteFieldBeginAsync(new TField("coordinateSystem", TType.String, 1), cancellationToken);
                    await oprot.WriteStringAsync(CoordinateSystem, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Extents != null && __isset.extents)
                {
                    await oprot.WriteFieldBeginAsync(new TField("extents", TType.Struct, 2), cancellationToken);
                    await Extents.WriteAsync(oprot, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApplicationKey != null && __isset.applicationKey)
                {
                    await oprot.WriteFieldBeginAsync(new TField("applicationKey", TType.String, 3), cancellationToken);
                    await oprot.WriteStringAsync(ApplicationKey, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ApplicationVersion != null && __isset.applicationVersion)
                {
                    await oprot.WriteFieldBeginAsync(new TField("applicationVersion", TType.String, 4), cancellationToken);
                    await oprot.WriteStringAsync(ApplicationVersion, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (ProjectVersion != null && __isset.projectVersion)
                {
                    await oprot.WriteFieldBeginAsync(new TField("projectVersion", TType.String, 5), cancellationToken);
                    await oprot.WriteStringAsync(ProjectVersion, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Image != null && __isset.image)
                {
                    await oprot.WriteFieldBeginAsync(new TField("image", TType.String, 6), cancellationToken);
                    await oprot.WriteStringAsync(Image, cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                if (Files != null && __isset.files)
                {
                    await oprot.WriteFieldBeginAsync(new TField("files", TType.List, 7), cancellationToken);
                    await oprot.WriteListBeginAsync(new TList(TType.Struct, Files.Count), cancellationToken);
                    foreach (CentralProjectFile _iter0 in Files)
                    {
                        await _iter0.WriteAsync(oprot, cancellationToken);
                    }
                    await oprot.WriteListEndAsync(cancellationToken);
                    await oprot.WriteFieldEndAsync(cancellationToken);
                }
                await oprot.WriteFieldStopAsync(cancellationToken);
                await oprot.WriteStructEndAsync(cancellationToken);
            }
            finally
            {
                oprot.DecrementRecursionDepth();
            }
        }
    }
}
